// Stand-in for Rg.Plugins.Popup's PopupPage: a page shown over the current one through
// PopupNavigation. Only the members this app uses.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public ScaleAnimation Animation { get; set; }

        /// <summary>
        /// Called when the dimmed background is tapped; true closes the popup.
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }
    }
}
