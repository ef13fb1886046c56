/*
 * Lists the sub-documents of one sub-header and opens the one the user picks from the base URL.
 * The constructor builds the shared subDocumentList from the FullDataModel it is given.
 * getSubDocumentList can instead rebuild that list from an API request, showing a loader popup
 * while it waits. Both search handlers re-filter the same list into the ListView through
 * GetFilterData. Opening a document needs internet access: Android hands the full URL to a
 * platform PDF service, while other platforms push a web view page.
 */
using Rg.Plugins.Popup.Services;
using System.Net.Http;
using System.Linq;
using System;
using System.Collections.Generic;
using Refit;
using UnionBudget.API;
using UnionBudget.API.RequestModel;
using UnionBudget.API.ResponseModel;
using UnionBudget.Global;
using UnionBudget.Model;
using UnionBudget.Views.PopupView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace UnionBudget.Views.UnionBudget
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubDocumentScreen : ContentPage
    {
        LoaderViewScreen loaderViewScreen;
        /// <summary>
        /// Each loader replaces this with a new list, and GetFilterData reads it, so filtering
        /// always works on the most recent load.
        /// </summary>
        List<SubDocumentModel> subDocumentList;

        /// <summary>
        /// Only the online request uses this; the offline loader does not filter by financial year.
        /// </summary>
        string FinYear_ID;
        FullDataModel fullDataModel;

        /// <summary>
        /// docId is matched against SubHeader_ID of the supplied subdocuments, while heading and
        /// pTitle only set labels. InitializeComponent must run before ManageOfflineHeaderData
        /// because that method binds BudgetHeadingList.
        /// </summary>
        public SubDocumentScreen(string docId, string heading, string pTitle, string FinYear_ID,FullDataModel fullDataModel)
        {
            InitializeComponent();
            lblHeading.Text = heading;
            this.FinYear_ID = FinYear_ID;
            this.lblTitle.Text = pTitle;

            this.fullDataModel = fullDataModel;

            loaderViewScreen = new LoaderViewScreen();

            ManageOfflineHeaderData(fullDataModel,docId);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void BudgetHeadingList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as SubDocumentModel;
            if (item != null)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        // The full URL is the base URL followed by the entry's relative location.
                        DependencyService.Get<IDependencyPDF>().OpenPDF(ConstantClass.baseUrl + item.SubDocument_Location);

                    }
                    else
                    {
                        // This path passes the location without the base URL, along with the
                        // document name and the page title.
                        await Navigation.PushAsync(new WebviewScreen(item.SubDocument_Name, item.SubDocument_Location, lblTitle.Text));
                    }
                }
                else
                {
                    CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error);
                }
            }
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Clears the no-data image first, then shows it again if the response is null, has no
        /// sub-documents, or the call throws.
        /// </summary>
        async void getSubDocumentList(string docId)
        {
            subDocumentList = new List<SubDocumentModel>();
            IvNoData.IsVisible = false;
            try
            {
                var request = new BaseRequestModel
                {
                    view = ConstantClass.subDocumentListController,

                    SubHeader_ID = docId,
                    Language = ConstantClass.CurrentLanguage,
                    FinYear_ID = FinYear_ID
                };
                // The loader goes up before the request, and every branch below pops all popups
                // when the stack is not empty, so it never stays over the page.
                await PopupNavigation.Instance.PushAsync(loaderViewScreen, true);
                var client = new HttpClient(new HttpLoggingHandler()) { BaseAddress = new Uri(ConstantClass.baseUrl) };
                var service = RestService.For<IMakeUpApi>(client);
                SubDocumentResponseModel responseModel = await service.GetSubDocumentsList(request);

                if (responseModel != null)
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }
                    if (responseModel.sub_documents != null && responseModel.sub_documents.Count > 0)
                    {
                        foreach (var item in responseModel.sub_documents)
                        {
                            var data = new SubDocumentModel();

                            // A demand number prefixes the name unless it is empty or "0":
                            // demand_no "12" with name "Health" becomes "12-Health".
                            if (string.IsNullOrEmpty(item.demand_no) || item.demand_no == "0")
                            {
                                data.SubDocument_Name = item.SubDocument_Name;
                            }
                            else
                            {
                                data.SubDocument_Name = item.demand_no + "-" + item.SubDocument_Name;
                            }
                            data.SubDocument_Location = item.SubDocument_Location;
                            subDocumentList.Add(data);
                        }
                    }
                    else
                    {
                        IvNoData.IsVisible = true;
                    }
                    // Binds the unfiltered list, so any text already typed into search is not
                    // applied again until it changes.
                    BudgetHeadingList.ItemsSource = GetFilterData(null);
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }
                    IvNoData.IsVisible = true;
                    BudgetHeadingList.ItemsSource = subDocumentList;
                }

            }
            catch (Exception)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                }
                IvNoData.IsVisible = true;
                BudgetHeadingList.ItemsSource = subDocumentList;
            }
        }


        void SbMain_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke rebinds the list using the new text.
            BudgetHeadingList.ItemsSource = GetFilterData(e.NewTextValue);
        }

        void etSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Does the same as SbMain_TextChanged, for the second search input.
            BudgetHeadingList.ItemsSource = GetFilterData(e.NewTextValue);
        }
        IEnumerable<SubDocumentModel> GetFilterData(string searchText = null)
        {
            // Null or empty text returns the shared list itself rather than a filtered copy.
            if (string.IsNullOrEmpty(searchText)) { return subDocumentList; }
            // Matching is a case-insensitive substring test with ToLower on both sides, so "hea"
            // matches "12-Health". Where is lazy, so the ListView evaluates it when it enumerates,
            // and every entry needs a non-null name.
            return subDocumentList.Where(p => p.SubDocument_Name.ToLower().Contains(searchText.ToLower()));
        }


        void ManageOfflineHeaderData(FullDataModel fullDataModel,string SubHeader_ID)
        {
            subDocumentList = new List<SubDocumentModel>();

            // fullDataModel.subdocuments must be non-null here; input order is kept in the list.
            foreach (var item in fullDataModel.subdocuments)
            {
                // An exact, case-sensitive string comparison keeps only the entries of this
                // sub-header.
                if (item.SubHeader_ID == SubHeader_ID)
                {
                    var data = new SubDocumentModel();

                    if (string.IsNullOrEmpty(item.demand_no) || item.demand_no == "0")
                    {
                        data.SubDocument_Name = item.SubDocument_Name;
                    }
                    else
                    {
                        data.SubDocument_Name = item.demand_no + "-" + item.SubDocument_Name;
                    }
                    data.SubDocument_Location = item.SubDocument_Location;
                    subDocumentList.Add(data);
                }
                
            }
            
            // No filter is applied on first load, so every matching entry is shown.
            BudgetHeadingList.ItemsSource = GetFilterData(null);

           
        }
    }
}
