/*
 * Hosts a drawer menu beside a detail area. Picking a menu item builds a page from the item's
 * TargetType, shows it in a NavigationPage, then closes the drawer and clears the selection.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using UnionBudget.Model;

namespace UnionBudget.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMasterDetailsPage : MasterDetailPage
    {
        public MainMasterDetailsPage()
        {
            InitializeComponent();
            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            DrawerMenuItemModel item = e.SelectedItem as DrawerMenuItemModel;

            if (item == null)
                return;

            // TargetType needs a public parameterless constructor and must derive from Page, or
            // this line throws.
            Page page = (Page)Activator.CreateInstance(item.TargetType);
            page.Title = item.Title;

            Detail = new NavigationPage(page);

            await Task.Delay(100);
            IsPresented = false;

            // Clearing the selection lets the same item be picked again. It also raises
            // ItemSelected with null, which the check above ignores.
            MasterPage.ListView.SelectedItem = null;
        }
    }
}
