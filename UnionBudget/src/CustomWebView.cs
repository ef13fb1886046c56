using Xamarin.Forms;

namespace UnionBudget
{
    /// <summary>
    /// A web view that shows the file named by Uri.
    /// </summary>
    public class CustomWebView : WebView
    {
        public string Uri { get; set; }
    }
}
