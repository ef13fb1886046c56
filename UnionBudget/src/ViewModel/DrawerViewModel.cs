using System.Collections.ObjectModel;
using UnionBudget.Model;
using UnionBudget.Views.About;
using UnionBudget.Views.EconomicSurvey;
using UnionBudget.Views.Setting;
using UnionBudget.Views.UnionBudget;

namespace UnionBudget.ViewModel
{
    /// <summary>
    /// The drawer's menu. Titles are read in the current language when the drawer is built, so a
    /// language change rebuilds the main page to translate them.
    /// </summary>
    public class DrawerViewModel
    {
        public ObservableCollection<DrawerMenuItemModel> MenuItems { get; set; }

        public DrawerViewModel()
        {
            MenuItems = new ObservableCollection<DrawerMenuItemModel>
            {
                new DrawerMenuItemModel { Title = Translate("UnionBudget"), IconSource = "budget", TargetType = typeof(UnionBudgetMainScreen) },
                new DrawerMenuItemModel { Title = Translate("EconomicSurvey"), IconSource = "budget", TargetType = typeof(EconomicSurveyMianScreen) },
                new DrawerMenuItemModel { Title = Translate("Setting"), IconSource = "settings", TargetType = typeof(SettingScreen) },
                new DrawerMenuItemModel { Title = Translate("AboutUs"), IconSource = "about", TargetType = typeof(AboutUsScreen) }
            };
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
