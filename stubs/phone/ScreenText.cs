// Part of the stand-in for the phone: draws the screen as text, in place of the platform's
// renderers. Hidden views (IsVisible false) are left out.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace UnionBudget.Phone
{
    public static class ScreenText
    {
        /// <summary>
        /// The pages on the screen, outermost first: the main page, the drawer while it is open,
        /// each container's current page, then the popups.
        /// </summary>
        public static List<Page> CurrentPages(Page mainPage)
        {
            var pages = new List<Page>();
            for (var page = mainPage; page != null;)
            {
                pages.Add(page);
                switch (page)
                {
                    case MasterDetailPage main:
                        if (main.IsPresented)
                        {
                            pages.Add(main.Master);
                        }
                        page = main.Detail;
                        break;
                    case NavigationPage navigation:
                        page = navigation.CurrentPage;
                        break;
                    default:
                        page = null;
                        break;
                }
            }
            pages.AddRange(PopupNavigation.Instance.PopupStack);
            return pages;
        }

        /// <summary>
        /// The element and all below it; lists stop here, as their rows are drawn from their items.
        /// </summary>
        public static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            if (element is ListView || element is ItemsView)
            {
                yield break;
            }
            foreach (var child in Children(element))
            {
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The element's children, with a page's title view first.
        /// </summary>
        private static IEnumerable<Element> Children(Element element)
        {
            var children = ((IElementController)element).LogicalChildren.AsEnumerable();
            return element is Page page && NavigationPage.GetTitleView(page) is View titleView ? children.Prepend(titleView) : children;
        }

        public static string Render(Page mainPage, Picker openPicker)
        {
            var text = new StringBuilder();
            var page = mainPage;
            while (page is MasterDetailPage || page is NavigationPage)
            {
                page = page is MasterDetailPage main ? main.Detail : ((NavigationPage)page).CurrentPage;
            }
            text.AppendLine($"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"")} ==");
            foreach (var item in page.ToolbarItems)
            {
                text.AppendLine($"toolbar {item.StyleId}:{(string.IsNullOrEmpty(item.Text) ? "" : " " + item.Text)}{Image(item.IconImageSource)}".TrimEnd(':'));
            }
            Draw(text, page, openPicker);
            if (mainPage is MasterDetailPage menu && menu.IsPresented)
            {
                text.AppendLine("-- menu --");
                Draw(text, menu.Master, openPicker);
            }
            foreach (var popup in PopupNavigation.Instance.PopupStack)
            {
                text.AppendLine($"-- popup {popup.GetType().Name} --");
            }
            return text.ToString();
        }

        private static void Draw(StringBuilder text, Element element, Picker openPicker)
        {
            if (element is VisualElement visual && !visual.IsVisible && element != openPicker)
            {
                return;
            }
            var name = element.StyleId == null ? "" : " " + element.StyleId;
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        text.AppendLine($"label{name}: {label.Text}");
                    }
                    return;
                case Button button:
                    text.AppendLine($"button{name}: {button.Text}{Image(button.ImageSource)}");
                    return;
                case RadioButton radioButton:
                    text.AppendLine($"radio{name}: {(radioButton.IsChecked ? "(x)" : "( )")}");
                    return;
                case Entry entry:
                    text.AppendLine($"entry{name}: {entry.Text} ({entry.Placeholder})");
                    return;
                case Picker picker:
                    var items = picker.Items.Select((item, i) => $"{i} {item}");
                    text.AppendLine($"picker{name}{(picker.IsFocused ? " (open)" : "")}: {string.Join(" | ", items)}; selected {picker.SelectedIndex}");
                    return;
                case Image image when element.StyleId != null:
                    text.AppendLine($"image{name}:{Image(image.Source)}");
                    return;
                case WebView webView:
                    text.AppendLine($"web{name}: {(webView as CustomWebView)?.Uri ?? (webView.Source as UrlWebViewSource)?.Url}");
                    return;
                case ListView listView:
                    text.AppendLine($"list{name}:");
                    Rows(text, listView.ItemsSource, listView.ItemTemplate);
                    return;
                case ItemsView itemsView:
                    text.AppendLine($"list{name}:");
                    Rows(text, itemsView.ItemsSource, itemsView.ItemTemplate);
                    return;
            }
            foreach (var child in Children(element))
            {
                Draw(text, child, openPicker);
            }
        }

        /// <summary>
        /// One line a row, as its template shows it: its texts, [image names] and a card's
        /// {colour}, after the row's index in the list.
        /// </summary>
        private static void Rows(StringBuilder text, System.Collections.IEnumerable items, DataTemplate template)
        {
            var index = 0;
            foreach (var item in items?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var content = template.CreateContent();
                var view = content is ViewCell cell ? cell.View : (View)content;
                ((BindableObject)content).BindingContext = item;
                var parts = new List<string>();
                Row(view, parts);
                if (parts.Count > 0)
                {
                    text.AppendLine($"  {index}: {string.Join(" ", parts)}");
                }
                index++;
            }
        }

        private static void Row(Element element, List<string> parts)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text):
                    parts.Add(label.Text);
                    break;
                case Image image when image.Source != null:
                    parts.Add(Image(image.Source).Trim());
                    break;
                case Frame frame when frame.BackgroundColor != Color.Default:
                    parts.Add("{" + frame.BackgroundColor.ToHex() + "}");
                    break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Row(child, parts);
            }
        }

        private static string Image(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return " [" + file.File + "]";
                case UriImageSource uri:
                    return " [" + uri.Uri + "]";
                default:
                    return "";
            }
        }
    }
}
