using System;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UnionBudget
{
    /// <summary>
    /// {lEx:Translate Key}: the text of Key in the app's language (App.CultureCode), or the key
    /// itself when the resources have no such text.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("UnionBudget.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }
            var culture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo(App.CultureCode);
            return resourceManager.GetString(Text, culture) ?? Text;
        }
    }
}
