using Xamarin.Forms;

namespace UnionBudget
{
    /// <summary>
    /// A web view for a PDF document; IsPDF marks its content as PDF.
    /// </summary>
    public class PDFView : WebView
    {
        public bool IsPDF { get; set; }
        public string Uri { get; set; }
    }
}
