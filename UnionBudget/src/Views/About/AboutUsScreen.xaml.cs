/*
 * Builds the About Us page and fills its label with English text when the language code is exactly
 * "E", and with Hindi text for any other value.
 */
using UnionBudget.Global;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UnionBudget.Views.About
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsScreen : ContentPage
    {
        public AboutUsScreen()
        {
            // Creates lblAboutUs from the XAML, so it must run before the text is set.
            InitializeComponent();

            if (ConstantClass.CurrentLanguage == "E")
            {
                lblAboutUs.Text = ConstantClass.AboutUsEnglish;
            }
            else
            {
                lblAboutUs.Text = ConstantClass.AboutUsHindi;
            }
        }
    }
}
