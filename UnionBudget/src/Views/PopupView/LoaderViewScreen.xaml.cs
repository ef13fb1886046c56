/*
 * Shows a popup page that stays open when its background is tapped, and on iOS gives frmJson a
 * fixed 200 by 200 size.
 */
using System;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UnionBudget.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoaderViewScreen : PopupPage
    {
        public LoaderViewScreen()
        {
            InitializeComponent();
            // The size is set after InitializeComponent, because frmJson is only assigned there.
            if (Device.RuntimePlatform == "iOS")
            {
                frmJson.HeightRequest = 200;
                frmJson.WidthRequest = 200;
            }
        }
        /// <summary>
        /// Returning false keeps the popup open when the area outside it is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        private void Handle_OnFinish(object sender, EventArgs e)
        {
        }
    }
}
