using UnionBudget.Global;
using UnionBudget.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UnionBudget
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// "hi" while the app is in Hindi, empty in English; TranslateExtension reads it.
        /// </summary>
        public static string CultureCode = string.Empty;

        public App()
        {
            InitializeComponent();

            // The language saved by the language picker or the settings screen is restored, so
            // the app reopens in the language it was left in.
            if (Properties.ContainsKey(ConstantClass.Language) && Properties[ConstantClass.Language].ToString() == "H")
            {
                DependencyService.Get<ILocalize>().ChangeLocale("hi");
                CultureCode = "hi";
                ConstantClass.CurrentLanguage = "H";
            }
            else
            {
                DependencyService.Get<ILocalize>().SetLocale();
                CultureCode = string.Empty;
                ConstantClass.CurrentLanguage = "E";
            }

            MainPage = new SplashScreen();
        }
    }
}
