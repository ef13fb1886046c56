/*
 * Displays a page whose pdfWebView Uri is set to the file name given to the constructor.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UnionBudget.Views
{
    public partial class LocalPDFScreen : ContentPage
    {
        public LocalPDFScreen(string fileName)
        {
            InitializeComponent();

            pdfWebView.Uri = fileName;
        }
    }
}
