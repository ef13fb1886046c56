/*
 * Code-behind for a drawer page that binds a new DrawerViewModel and exposes its XAML menu list
 * through a public field.
 */
using UnionBudget.API;
using UnionBudget.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UnionBudget.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrawerPage : ContentPage
    {
        public ListView ListView;

        public DrawerPage()
        {
            InitializeComponent();

            BindingContext = new DrawerViewModel();
            // Assigned after InitializeComponent, which creates MenuItemsListView from the XAML.
            ListView = MenuItemsListView;
        }

        protected override void OnAppearing()
        {
            
        }
    }
}
