// Stand-in for the phone: does the host's part that Xamarin.Forms' Android platform and the
// app's MainActivity do on a device. It loads App on one main thread, shows pages as they become
// current (Appearing, Disappearing, alerts, pickers, web views and their local files, popups),
// and turns commands into the taps a person would make. Not a renderer: the screen is printed as
// text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Rg.Plugins.Popup.Services;
using UnionBudget.Global;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace UnionBudget.Phone
{
    public class Phone : IDisposable
    {
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(150);

        private readonly MainThread mainThread;
        private readonly PdfViewer pdfViewer;
        private readonly List<string> messages = new List<string>();
        private readonly HashSet<Page> shown = new HashSet<Page>();
        private readonly HashSet<VisualElement> watched = new HashSet<VisualElement>();
        private Picker openPicker;
        private string lastScreen;

        /// <summary>
        /// Loads the app as the platform would. baseUrl, when given, replaces the app's API
        /// address; propertiesFile keeps Application.Properties from one start to the next.
        /// </summary>
        public Phone(string runtimePlatform, string baseUrl, string propertiesFile)
        {
            mainThread = new MainThread(Log);
            pdfViewer = new PdfViewer(Log);

            mainThread.Invoke(() =>
            {
                Device.PlatformServices = new PlatformServices(mainThread, runtimePlatform, Log);
                Device.Info = new PhoneDeviceInfo();
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(propertiesFile));
                DependencyService.RegisterSingleton<IDependencyPDF>(pdfViewer);
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
                if (baseUrl != null)
                {
                    ConstantClass.baseUrl = baseUrl;
                }
                PopupNavigation.Instance.PopAllAsync();
                new App();
            });
            Settle(TimeSpan.FromSeconds(20));
        }

        /// <summary>
        /// Runs one command as a person would on the phone, waits for the app to settle, and
        /// returns what it printed.
        /// </summary>
        public string Run(string command)
        {
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return Output();
            }
            try
            {
                switch (words[0])
                {
                    case "wait":
                        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1])));
                        break;
                    case "tap":
                        mainThread.Invoke(() => Tap(words[1]));
                        break;
                    case "type":
                        mainThread.Invoke(() => Find<Entry>(words[1]).Text = words.Length > 2 ? words[2] : "");
                        break;
                    case "pick":
                        mainThread.Invoke(() => Pick(Find<Picker>(words[1]), int.Parse(words[2])));
                        break;
                    case "select":
                        mainThread.Invoke(() => Select(Find<View>(words[1]), int.Parse(words[2])));
                        break;
                    case "menu":
                        mainThread.Invoke(() => Menu(words.Length > 1 ? int.Parse(words[1]) : -1));
                        break;
                    case "back":
                        mainThread.Invoke(Back);
                        break;
                    default:
                        Log("unknown command: " + words[0] + " (tap, type, pick, select, menu, back, wait, quit)");
                        break;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is IndexOutOfRangeException || ex is InvalidOperationException)
            {
                Log(ex.Message);
            }
            Settle(TimeSpan.FromSeconds(20));
            return Output();
        }

        /// <summary>
        /// What happened since the last call, then the screen if it changed.
        /// </summary>
        public string Output()
        {
            var screen = Screen();
            string text;
            lock (messages)
            {
                text = string.Concat(messages.Select(m => m + Environment.NewLine));
                messages.Clear();
            }
            if (screen != lastScreen)
            {
                text += screen;
                lastScreen = screen;
            }
            return text;
        }

        /// <summary>
        /// The whole screen as it stands.
        /// </summary>
        public string Screen()
        {
            string screen = null;
            mainThread.Invoke(() => screen = ScreenText.Render(Application.Current.MainPage, openPicker));
            return screen;
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            mainThread.Stop();
        }

        private void Log(string message)
        {
            lock (messages)
            {
                messages.Add(message);
            }
        }

        /// <summary>
        /// Waits until the main thread has been quiet for a moment, with no download under way and
        /// no loader shown (the app shows one while it waits for its server), showing the pages
        /// that became current on the way.
        /// </summary>
        private void Settle(TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
                if (mainThread.Busy || pdfViewer.Busy || DateTime.UtcNow - mainThread.LastActivity < Quiet)
                {
                    continue;
                }
                var settled = false;
                mainThread.Invoke(() => settled = !ShowCurrentPages() && PopupNavigation.Instance.PopupStack.Count == 0);
                if (settled)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Sends Disappearing to the pages no longer shown and Appearing to those newly shown, and
        /// attaches the platform's part to their pickers and web views. True when anything changed.
        /// </summary>
        private bool ShowCurrentPages()
        {
            var pages = ScreenText.CurrentPages(Application.Current.MainPage);
            var changed = false;
            foreach (var page in shown.Except(pages).ToList())
            {
                shown.Remove(page);
                page.SendDisappearing();
                changed = true;
            }
            foreach (var page in pages.Where(p => shown.Add(p)))
            {
                page.IsPlatformEnabled = true;
                page.SendAppearing();
                changed = true;
            }
            foreach (var element in pages.SelectMany(ScreenText.Descendants).OfType<VisualElement>().Where(e => !watched.Contains(e)))
            {
                if (element is Picker picker)
                {
                    watched.Add(picker);
                    picker.FocusChangeRequested += OnFocusChangeRequested;
                }
                else if (element is CustomWebView customWebView && customWebView.Uri != null)
                {
                    watched.Add(customWebView);
                    ShowLocalFile(customWebView.Uri);
                    changed = true;
                }
                else if (element is WebView webView && webView.Source is UrlWebViewSource source)
                {
                    watched.Add(webView);
                    LoadWebView(webView, source);
                    changed = true;
                }
            }
            return changed;
        }

        private async void LoadWebView(WebView webView, UrlWebViewSource source)
        {
            IWebViewController controller = webView;
            controller.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url));
            var found = await pdfViewer.Download("web view", source.Url);
            controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url,
                found ? WebNavigationResult.Success : WebNavigationResult.Failure));
        }

        /// <summary>
        /// Plays the renderer of a CustomWebView: shows the file that its Uri names on the phone's
        /// own storage (a relative name against the working folder).
        /// </summary>
        private void ShowLocalFile(string fileName)
        {
            var file = new FileInfo(Path.GetFullPath(fileName));
            Log(file.Exists ? $"web view: {fileName} ({file.Length} bytes)" : $"web view: {fileName} (not found)");
        }

        private void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs args)
        {
            // A focused picker opens its list, as the platform's picker dialog does.
            var picker = (Picker)sender;
            args.Result = true;
            ((IElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, args.Focus);
            openPicker = args.Focus ? picker : null;
        }

        private void OnAlert(Page page, AlertArguments alert)
        {
            Log($"alert {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]");
            alert.SetResult(true);
        }

        private T Find<T>(string name) where T : class
        {
            var pages = ScreenText.CurrentPages(Application.Current.MainPage);
            for (int i = pages.Count - 1; i >= 0; i--)
            {
                if (pages[i].FindByName(name) is T element)
                {
                    if (element is VisualElement visual && !visual.IsVisible && visual != openPicker)
                    {
                        throw new ArgumentException(name + " is hidden");
                    }
                    return element;
                }
            }
            throw new ArgumentException("no " + typeof(T).Name + " named " + name + " on the screen");
        }

        private void Tap(string name)
        {
            switch (Find<Element>(name))
            {
                case Button button:
                    ((IButtonController)button).SendClicked();
                    break;
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case RadioButton radioButton:
                    radioButton.IsChecked = true;
                    break;
                default:
                    throw new ArgumentException(name + " can't be tapped");
            }
        }

        private void Pick(Picker picker, int index)
        {
            if (index < 0 || index >= picker.Items.Count)
            {
                throw new ArgumentException($"{picker.StyleId} has no item {index}");
            }
            picker.SelectedIndex = index;
            // The dialog closes once a choice is made.
            ((IElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            openPicker = null;
        }

        private static void Select(View list, int index)
        {
            switch (list)
            {
                case ListView listView:
                    if (index < 0 || index >= listView.TemplatedItems.Count)
                    {
                        throw new ArgumentException($"{listView.StyleId} has no row {index}");
                    }
                    listView.NotifyRowTapped(index, null);
                    break;
                case CollectionView collectionView:
                    collectionView.SelectedItem = collectionView.ItemsSource?.Cast<object>().ElementAtOrDefault(index)
                        ?? throw new ArgumentException($"{collectionView.StyleId} has no row {index}");
                    break;
                default:
                    throw new ArgumentException(list.StyleId + " is not a list");
            }
        }

        private void Menu(int index)
        {
            if (!(Application.Current.MainPage is MasterDetailPage main))
            {
                throw new InvalidOperationException("this screen has no menu");
            }
            main.IsPresented = true;
            if (index >= 0)
            {
                Select(ScreenText.Descendants(main.Master).OfType<ListView>().First(), index);
            }
        }

        private void Back()
        {
            if (openPicker != null)
            {
                openPicker.Unfocus();
            }
            else if (Application.Current.MainPage is MasterDetailPage main && main.IsPresented)
            {
                main.IsPresented = false;
            }
            else if (!Application.Current.MainPage.SendBackButtonPressed())
            {
                Log("back: nothing to go back to (a phone would leave the app)");
            }
        }
    }
}
