/*
 * Lets the user choose English or Hindi with two radio buttons and applies the choice across the
 * app. OnAppearing checks the button for the stored language. When a button becomes checked for a
 * language other than the current one, its handler changes the locale, updates the shared
 * current-language value and saves the choice in application properties. It then replaces the main
 * page so the interface is rebuilt in that language.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UnionBudget.Views.Setting {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingScreen : ContentPage {

        public SettingScreen() {
			InitializeComponent();
        }

        protected override void OnAppearing() {
            // If no language is stored, neither button is checked, and any stored value other than
            // "E" checks Hindi.
            if (Application.Current.Properties.ContainsKey(Global.ConstantClass.Language)) {
                if (Application.Current.Properties[Global.ConstantClass.Language].ToString() == "E") {
                    RbEnglish.IsChecked = true;
                }
                else {
                    RbHindi.IsChecked = true;
                }
            }
        }

        private async void RbEnglish_CheckedChanged(object sender, CheckedChangedEventArgs e) {
            // Only a change to this language acts, so the sync in OnAppearing rebuilds nothing.
            if (!e.Value || Global.ConstantClass.CurrentLanguage == "E") {
                return;
            }
            // English calls SetLocale without naming a culture and clears CultureCode, while Hindi
            // passes "hi" to both.
            DependencyService.Get<ILocalize>().SetLocale();
            App.CultureCode = string.Empty;

            Global.ConstantClass.CurrentLanguage = "E";

            Application.Current.Properties[Global.ConstantClass.Language] = "E";
            await Application.Current.SavePropertiesAsync();

            // The main page is built only after the language is saved, so it reads the new locale.
            Application.Current.MainPage = new MainMasterDetailsPage();
        }

        private async void RbHindi_CheckedChanged(object sender, CheckedChangedEventArgs e) {
            if (!e.Value || Global.ConstantClass.CurrentLanguage == "H") {
                return;
            }
            DependencyService.Get<ILocalize>().ChangeLocale("hi");
            App.CultureCode = "hi";

            Global.ConstantClass.CurrentLanguage = "H";

            Application.Current.Properties[Global.ConstantClass.Language] = "H";
            await Application.Current.SavePropertiesAsync();

            Application.Current.MainPage = new MainMasterDetailsPage();
        }
    }
}
