/*
 * Code-behind for a Xamarin.Forms page whose content is defined entirely in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UnionBudget.Views.About
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutScreen : ContentPage
    {
        public AboutScreen()
        {
            // Builds the page's XAML-defined controls.
            InitializeComponent();
        }
    }
}
