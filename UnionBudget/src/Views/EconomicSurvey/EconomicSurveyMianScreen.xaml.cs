/*
 * Drives an economic-survey screen: on construction it fetches the financial years from a web API,
 * preselects the first one, and loads that year's documents into a list view. Choosing another
 * year in the picker repeats the document fetch for that year's ID and updates the title and
 * button text. Both fetches share one loader popup, which is pushed before each request and
 * cleared once a response or exception arrives. Failures are reported through a snackbar. Tapping
 * a row flagged "N" opens its PDF, natively on Android and in a web view elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Rg.Plugins.Popup.Services;
using Refit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UnionBudget.Views.EconomicSurvey
{
    public partial class EconomicSurveyMianScreen : ContentPage
    {
        /// <summary>
        /// Kept in the same order as the picker's ItemsSource, so a picker index maps directly to
        /// an entry here.
        /// </summary>
        List<Model.FinancialYearModel> financialYearList;
        /// <summary>
        /// Replaced with a new list on every document fetch; GetFilterData reads it to feed the
        /// list view.
        /// </summary>
        List<Model.MainDocumentModel> documentList;
        /// <summary>
        /// One popup instance is reused for every request; PopAllAsync removes it along with any
        /// other popups on the stack.
        /// </summary>
        PopupView.LoaderViewScreen loaderViewScreen;
        string title = "Economic Survey";
        /// <summary>
        /// Both selection fields are set from the first fetched year and again on each picker
        /// choice.
        /// </summary>
        string selectedYear;
        string selectedYrId;
        public EconomicSurveyMianScreen()
        {
            InitializeComponent();
            financialYearList = new List<Model.FinancialYearModel>();
            documentList = new List<Model.MainDocumentModel>();
            loaderViewScreen = new PopupView.LoaderViewScreen();
            // Not awaited, so the constructor returns before the request completes; the async void
            // method reports its own errors.
            getFinancialYearList();
        }

       
        private void btnSelectYear_Clicked(object sender, EventArgs e)
        {
            // Opening the picker is skipped until years have loaded, so an empty picker is never
            // shown.
            if (financialYearList.Count > 0)
            {
                YearPicker.Focus();
            }
        }

        private void YearPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is chosen, and indexing the list with it would
            // throw.
            if (YearPicker.SelectedIndex > -1)
            {
                var item = financialYearList[YearPicker.SelectedIndex];

                selectedYear = item.FinancialYear;
                selectedYrId = item.FinYear_ID;
                // The title is the fixed text, two spaces, and then the year name.
                lblTitle.Text = title + "  " + selectedYear;
                btnSelectYear.Text = item.FinancialYear;

                YearPicker.Unfocus();
                // Each selection starts another fetch without awaiting it.
                getDocumentList(item.FinYear_ID);

            }
        }


        #region Api Call
        /// <summary>
        /// Loads the years and then chains into the document fetch for the first year, so the
        /// screen fills without user input.
        /// </summary>
        async void getFinancialYearList()
        {
            financialYearList = new List<Model.FinancialYearModel>();

            try
            {
                API.RequestModel.BaseRequestModel requestModel = new API.RequestModel.BaseRequestModel
                {
                    view = Global.ConstantClass.financialYearController,
                };
                await PopupNavigation.Instance.PushAsync(loaderViewScreen);


                // A new handler and HttpClient are built on each call; the using declaration
                // disposes the client when the method exits.
                var handler = new API.HttpLoggingHandler(null);

                using var client = new HttpClient(handler)
                {
                    BaseAddress = new Uri(Global.ConstantClass.baseUrl)
                };
                // Refit generates the IMakeUpApi implementation over this client, so the request
                // uses the baseUrl set above.
                var service = RestService.For<API.IMakeUpApi>(client);
                var responseModel = await service.GetEcoFinancialYear(requestModel);
                if (responseModel != null)
                {
                    // The count check avoids calling PopAllAsync when no popup is showing.
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAllAsync();

                    if (responseModel.finYear != null && responseModel.finYear.Count > 0)
                    {
                        financialYearList.AddRange(responseModel.finYear);


                           // The first returned year becomes the default selection, and its ID
                           // drives the initial document fetch.
                           selectedYear = financialYearList[0].FinancialYear;
                           btnSelectYear.Text = selectedYear;
                           selectedYrId = financialYearList[0].FinYear_ID;
                           lblTitle.Text = title + "  " + selectedYear;

                           // This call is not awaited, so the picker's ItemsSource below is
                           // assigned while the documents are still loading.
                           getDocumentList(selectedYrId);
                    }else
                        btnSelectYear.Text = "Select Year";

                    // Assigned even when the list is empty, which leaves btnSelectYear_Clicked
                    // refusing to open the picker.
                    YearPicker.ItemsSource = financialYearList;

                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAllAsync();

                    Global.CustomSnackBar.ShowBar(Global.ConstantClass.SomethingWentWrong, Global.CustomSnackBarType.Warning, null, "");
                }
            }
            catch (Exception ex)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAllAsync();

                Global.CustomSnackBar.ShowBar(ex.Message??"", Global.CustomSnackBarType.Error, null, "");

            }

        }

        /// <summary>
        /// YearId is sent as FinYear_ID, and the result fully replaces documentList.
        /// </summary>
        async void getDocumentList(string YearId)
        {
            documentList = new List<Model.MainDocumentModel>();

            try
            {
                API.RequestModel.BaseRequestModel requestModel = new API.RequestModel.BaseRequestModel
                {
                    view = Global.ConstantClass.documentListController,
                    FinYear_ID = YearId
                };
                await PopupNavigation.Instance.PushAsync(loaderViewScreen);

                var handler = new API.HttpLoggingHandler(null);

                using var client = new HttpClient(handler)
                {
                    BaseAddress = new Uri(Global.ConstantClass.baseUrl)
                };
                var service = RestService.For<API.IMakeUpApi>(client);
                var responseModel = await service.GetEcoapiMainDocumentList(requestModel);


                if (responseModel != null)
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAllAsync();

                    if (responseModel.documents != null && responseModel.documents.Count > 0)
                    {
                        foreach (var item in responseModel.documents)
                        {
                            var newDocument = new Model.MainDocumentModel();
                            newDocument.Document_ID = item.Document_ID;
                            newDocument.Document_Location = item.Document_Location;
                            newDocument.Document_name = item.Document_name;
                            newDocument.Sub_header_flag = item.Sub_header_flag;
                            newDocument.FinYear_ID = item.FinYear_ID;
                            newDocument.SubDocument_flag = item.SubDocument_flag;

                            // Rows flagged "N" get the pdf icon. Any other value, including null,
                            // gets the arrow icon.
                            if (item.SubDocument_flag == "N")
                                newDocument.Icon = "pdf";
                            else
                                newDocument.Icon = "arrow_right";



                            documentList.Add(newDocument);
                        }
                    }

                    // Without search text, GetFilterData returns documentList itself. A missing or
                    // empty documents list therefore gives an empty view.
                    docListView.ItemsSource = GetFilterData();

                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAllAsync();

                    // Binds the list that was just reset, which clears the previous year's rows
                    // from the view.
                    docListView.ItemsSource = GetFilterData();

                    Global.CustomSnackBar.ShowBar(Global.ConstantClass.SomethingWentWrong, Global.CustomSnackBarType.Error, null, "");
                }
            }
            catch (Exception ex)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAllAsync();

                // The list is reset to whatever was added before the failure, and the error is
                // shown as on the year list.
                docListView.ItemsSource = GetFilterData();
                Global.CustomSnackBar.ShowBar(ex.Message ?? "", Global.CustomSnackBarType.Error, null, "");

            }

        }

        /// <summary>
        /// Given text, the filter is a case-insensitive substring test on Document_name, with
        /// ToLower applied on both sides; for example, "sur" matches "Survey". Every call on this
        /// screen passes no text.
        /// </summary>
        IEnumerable<Model.MainDocumentModel> GetFilterData(string searchText = null) =>
                                    string.IsNullOrEmpty(searchText) ? documentList : documentList.Where(p => p.Document_name.ToLower().Contains(searchText.ToLower()));

        #endregion

        /// <summary>
        /// Rows flagged "N" open their PDF, as on the budget screens; the survey API has no call
        /// for sections, so other rows open nothing.
        /// </summary>
        private async void BudgetHeadingList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as Model.MainDocumentModel;
            if (item != null && item.SubDocument_flag == "N")
            {
                // Both ways of opening need network access, so nothing opens while offline and a
                // snackbar is shown instead.
                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        // Android gets an absolute URL made by prefixing baseUrl to the document
                        // path. The web view screen receives only the relative location together
                        // with the current title.
                        DependencyService.Get<IDependencyPDF>().OpenPDF(Global.ConstantClass.baseUrl + item.Document_Location);
                    }
                    else
                    {
                        await Navigation.PushAsync(new Views.UnionBudget.WebviewScreen(item.Document_name, item.Document_Location, lblTitle.Text));
                    }
                }
                else
                {
                    Global.CustomSnackBar.ShowBar(Global.ConstantClass.NoInternetConnectionText, Global.CustomSnackBarType.Error, null, "");
                }
            }
            ((ListView)sender).SelectedItem = null;
        }
    }
}
