/*
 * Shows a splash page that switches the app to the main drawer page nine seconds after appearing,
 * or at once when the home button is clicked. Both paths share one cancellation source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using UnionBudget.Views.UnionBudget;

namespace UnionBudget.Views
{
    public partial class SplashScreen : ContentPage
    {
        private CancellationTokenSource source = new CancellationTokenSource();

        public SplashScreen()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            try
            {
                // A click cancels this token, so the delay throws and the catch below skips a
                // second switch of MainPage.
                await Task.Delay(9_000, source.Token);
                Application.Current.MainPage = new MainMasterDetailsPage();
            }
            catch (Exception)
            {
            }
        }

        private void btnHome_Clicked(object sender, EventArgs e)
        {
            try
            {
                source.Cancel();
            }
            catch (Exception)
            {
            }

            Application.Current.MainPage = new MainMasterDetailsPage();
        }
    }
}
