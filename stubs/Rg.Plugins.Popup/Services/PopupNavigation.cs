// Stand-in for Rg.Plugins.Popup's PopupNavigation: keeps the stack of popups shown over the
// current page, so that the host can draw the top one.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        private readonly List<PopupPage> popupStack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => popupStack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            popupStack.Add(page);
            return Task.CompletedTask;
        }

        public Task PopAllAsync(bool animate = true)
        {
            popupStack.Clear();
            return Task.CompletedTask;
        }
    }
}
