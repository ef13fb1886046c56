/*
 * Builds a list of sub-headers for one budget document and opens the document or sub-header PDFs
 * from it. The constructor fills the list from the stored FullDataModel. getSubHeaderList builds
 * the same kind of list from the web API through Refit instead. Headers whose SubHeaderName_flag
 * is "N" are replaced by their sub-documents as PDF rows. Tapping a PDF row opens the file when
 * online. Tapping any other row pushes SubDocumentScreen. The search handlers filter subHeaderList
 * by name, and no data is fetched again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Refit;
using System.Net.Http;
using UnionBudget.Global;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using UnionBudget.API.RequestModel;
using UnionBudget.API.ResponseModel;
using UnionBudget.Views.PopupView;
using UnionBudget.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Connectivity = Xamarin.Essentials.Connectivity;
using UnionBudget.API;

namespace UnionBudget.Views.UnionBudget
{
    public partial class SubHeaderScreen : ContentPage
    {
        /// <summary>
        /// Created once and pushed as a popup while getSubHeaderList waits on the API; it is closed
        /// with PopAllAsync, so any other open popup closes with it.
        /// </summary>
        private readonly LoaderViewScreen loaderViewScreen;
        /// <summary>
        /// Rows bound to the list view and searched by GetFilterData; flattened sub-document rows
        /// sit among the header rows in the same list.
        /// </summary>
        private List<SubHeaderModel> subHeaderList;
        /// <summary>
        /// Replaced on every sub-document lookup, so after the list is built it holds only the
        /// documents of the last flattened header, or an empty list.
        /// </summary>
        private List<SubDocumentModel> subDocumentList;
        /// <summary>
        /// Relative path of the whole document; empty or null hides the full-PDF button.
        /// </summary>
        private string DocumentLocation;
        private string FinYear_ID;
        /// <summary>
        /// Set to true whenever a header is flattened into its sub-documents.
        /// </summary>
        private bool hasBankValue = false;
        private FullDataModel fullDataModel;

        /// <summary>
        /// Built entirely from fullDataModel; the constructor makes no network call. fullDataModel
        /// and FinYear_ID are handed on to SubDocumentScreen so deeper screens read the same stored
        /// data.
        /// </summary>
        public SubHeaderScreen(string docId, string heading, string pTitle, string DocumentLocation, string FinYear_ID, FullDataModel fullDataModel)
        {
            InitializeComponent();
            loaderViewScreen = new LoaderViewScreen();
            subHeaderList = new List<SubHeaderModel>();
            lblHeading.Text = heading;
            this.FinYear_ID = FinYear_ID;
            this.DocumentLocation = DocumentLocation;
            this.fullDataModel = fullDataModel;
            // GetFullPdf_Clicked has no path check of its own, so hiding the button is what stops
            // it from opening an empty location.
            if (string.IsNullOrEmpty(DocumentLocation))
            {
                GetFullPdf.IsVisible = false;
            }
            else
            {
                GetFullPdf.IsVisible = true;
            }
            lblTitle.Text = pTitle;
            // Runs last, after subHeaderList has been created, because ManageOfflineHeaderData
            // appends to that list rather than replacing it.
            ManageOfflineHeaderData(fullDataModel, docId);
        }

        /// <summary>
        /// A row flagged "N" is a PDF: it opens directly but needs internet. Any other flag leads
        /// to a deeper list built from fullDataModel, so that navigation works offline.
        /// </summary>
        async void BudgetHeadingList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Resetting SelectedItem to null at the end fires this handler again with a null item,
            // which the null check skips.
            var item = (SubHeaderModel)e.SelectedItem;
            if (item != null)
            {
                if (item.SubDocument_flag == "N")
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        // Android gets an absolute URL (baseUrl plus location) for the native PDF
                        // opener, while WebviewScreen is given the relative location as it stands.
                        if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                        {
                            DependencyService.Get<IDependencyPDF>().OpenPDF(ConstantClass.baseUrl + item.SubHeader_Location);
                        }
                        else
                        {
                            await Navigation.PushAsync(new WebviewScreen(item.SubHeader_Name, item.SubHeader_Location, lblTitle.Text));
                        }
                    }
                    else
                    {
                        CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error, null, "");
                    }
                }
                else
                {
                    // Flattened sub-document rows are always flagged "N", so only real header rows
                    // reach this branch and carry a SubHeader_ID.
                    await Navigation.PushAsync(new SubDocumentScreen(item.SubHeader_ID, item.SubHeader_Name, lblTitle.Text, FinYear_ID, fullDataModel));
                }
            }

            // Xamarin.Forms.ListView.SelectedItem OBJECT is replaced with null, so that it will work even when we want to click same row consecutively.
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Same branching as BudgetHeadingList_ItemSelected, for rows selected in the other list
        /// view.
        /// </summary>
        async void SubHeadingListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = (SubHeaderModel)e.SelectedItem;
            if (item != null)
            {
                if (item.SubDocument_flag == "N")
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                        {
                            DependencyService.Get<IDependencyPDF>().OpenPDF(ConstantClass.baseUrl + item.SubHeader_Location);
                        }
                        else
                        {
                            await Navigation.PushAsync(new WebviewScreen(item.SubHeader_Name, item.SubHeader_Location, lblTitle.Text));
                        }
                    }
                    else
                    {
                        CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error, null, "");
                    }
                }
                else
                {
                    await Navigation.PushAsync(new SubDocumentScreen(item.SubHeader_ID, item.SubHeader_Name, lblTitle.Text, FinYear_ID, fullDataModel));
                }
            }

            // Xamarin.Forms.ListView.SelectedItem OBJECT is replaced with null, so that it will work even when we want to click same row consecutively.
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Online counterpart of ManageOfflineHeaderData: same flattening rules, but the headers
        /// come from the API. The loader is shown first, and the no-data image is shown on a null
        /// or empty answer or on any exception. Unlike the stored-data path, it starts from a fresh
        /// subHeaderList.
        /// </summary>
        private async void getSubHeaderList(string docId)
        {
            subHeaderList = new List<SubHeaderModel>();
            IvNoData.IsVisible = false;
            try
            {
                var requestModel = new BaseRequestModel()
                {
                    view = ConstantClass.subHeaderController,
                    Document_ID = docId,
                    Language = ConstantClass.CurrentLanguage,
                    FinYear_ID = FinYear_ID
                };
                // ConfigureAwait(true) keeps the continuation on the UI thread, which the later
                // ItemsSource and IsVisible assignments require.
                await PopupNavigation.Instance.PushAsync(loaderViewScreen, true).ConfigureAwait(true);
                // A new HttpClient and Refit proxy are built on each call, with the same base URL
                // as the PDF links.
                var api = RestService.For<IMakeUpApi>(new HttpClient(new HttpLoggingHandler(null))
                {
                    BaseAddress = new Uri(ConstantClass.baseUrl)
                });
                var response = await api.GetSubHeaderList(requestModel).ConfigureAwait(true);
                if (response != null)
                {
                    if (response.sub_header != null && response.sub_header.Count > 0)
                    {
                        foreach (var item in response.sub_header)
                        {
                            // Example: headers A (SubDocument_flag "Y") and B (SubHeaderName_flag
                            // "N", sub-documents d1 and d2) become rows A with an arrow, then d1
                            // and d2 with PDF icons. B itself gets no row.
                            if (item.SubHeaderName_flag == "N")
                            {
                                hasBankValue = true;
                                // Each flattened header waits for its own request in turn, so rows
                                // stay in API order.
                                var listItem = await getSubDocumentList(item.SubHeader_ID, response.sub_header);
                                if (listItem != null)
                                {
                                    foreach (var subDocument in listItem)
                                    {
                                        var _model = new SubHeaderModel();
                                        _model.SubHeader_Name = subDocument.SubDocument_Name;
                                        _model.SubHeader_Location = subDocument.SubDocument_Location;
                                        _model.SubDocument_flag = "N";
                                        _model.isPdfIconVisible = true;
                                        _model.Icon = "pdf";
                                        subHeaderList.Add(_model);
                                    }
                                }
                            }
                            else
                            {
                                var _model = new SubHeaderModel();
                                _model.Document_ID = item.Document_ID;
                                _model.SubHeader_ID = item.SubHeader_ID;
                                _model.SubHeader_Name = item.SubHeader_Name;
                                _model.Language = item.Language;
                                _model.SubDocument_flag = item.SubDocument_flag;
                                _model.SubHeader_Location = item.SubHeader_Location;
                                _model.isPdfIconVisible = item.SubDocument_flag == "N";
                                _model.Icon = item.SubDocument_flag == "N" ? "pdf" : "arrow_right";
                                subHeaderList.Add(_model);
                            }
                        }

                        // The loader may already be gone, since getSubDocumentList also closes all
                        // popups once it receives a response.
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                        {
                            await PopupNavigation.Instance.PopAllAsync(true);
                        }
                        SubHeaderListView.ItemsSource = subHeaderList;

                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                        {
                            await PopupNavigation.Instance.PopAllAsync(true);
                        }
                        IvNoData.IsVisible = true;
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }
                    IvNoData.IsVisible = true;
                    // The empty list is bound so the view shows no rows from before.
                    SubHeaderListView.ItemsSource = subHeaderList;
                }
            }
            catch (Exception ex)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                }
                IvNoData.IsVisible = true;
                SubHeaderListView.ItemsSource = subHeaderList;
            }
        }

        /// <summary>
        /// Returns the sub-documents of one sub-header, and never null. A null or empty answer and
        /// any exception all give a new empty list, so a failed fetch drops that header's rows
        /// without an error message.
        /// </summary>
        private async Task<List<SubDocumentModel>> getSubDocumentList(string docId, List<SubHeaderModel> pendingData)
        {
            subDocumentList = new List<SubDocumentModel>();
            try
            {
                var requestModel = new BaseRequestModel()
                {
                    view = ConstantClass.subDocumentListController,
                    SubHeader_ID = docId,
                    Language = ConstantClass.CurrentLanguage,
                    FinYear_ID = FinYear_ID
                };
                var api = RestService.For<IMakeUpApi>(new HttpClient(new HttpLoggingHandler(null))
                {
                    BaseAddress = new Uri(ConstantClass.baseUrl)
                });
                var response = await api.GetSubDocumentsList(requestModel).ConfigureAwait(true);
                if (response != null)
                {
                    // Closes every open popup, including the loader that getSubHeaderList pushed,
                    // once any answer arrives.
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }
                    if (response.sub_documents != null)
                    {
                        if (response.sub_documents.Count > 0)
                        {
                            return response.sub_documents;
                        }
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }
                }
                return new List<SubDocumentModel>();
            }
            catch (Exception ex)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                }
                return new List<SubDocumentModel>();
            }
        }

        /// <summary>
        /// Opens the whole document in the same way as a PDF row, using lblHeading.Text as the web
        /// view title.
        /// </summary>
        async void GetFullPdf_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    DependencyService.Get<IDependencyPDF>().OpenPDF(ConstantClass.baseUrl + DocumentLocation);
                }
                else
                {
                    await Navigation.PushAsync(new WebviewScreen(lblHeading.Text, DocumentLocation, lblTitle.Text));
                }
            }
            else
            {
                CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error, null, "");
            }
        }

        /// <summary>
        /// Both search inputs bind the filtered result straight to the list view; clearing the text
        /// restores the full list.
        /// </summary>
        private void SbMain_TextChanged(object sender, TextChangedEventArgs e)
        {
            SubHeaderListView.ItemsSource = GetFilterData(e.NewTextValue);
        }

        private void etSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            SubHeaderListView.ItemsSource = GetFilterData(e.NewTextValue);
        }

        /// <summary>
        /// Case-insensitive substring match on SubHeader_Name over the rows already built; it makes
        /// no request.
        /// </summary>
        private IEnumerable<SubHeaderModel> GetFilterData(string searchText = null)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return subHeaderList;
            }
            // Example: searching "TAX" lowers both sides and matches "Income tax rules". Where is
            // lazy, so the list view runs the filter over subHeaderList as it stands when it
            // enumerates.
            return subHeaderList.Where(p => p.SubHeader_Name.ToLower().Contains(searchText.ToLower()));
        }

        /// <summary>
        /// Same matching rule as GetFilterData, applied to subDocumentList, which holds only the
        /// last looked-up header's documents.
        /// </summary>
        private IEnumerable<SubDocumentModel> GetFilterDocumentData(string searchText = null)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return subDocumentList;
            }
            return subDocumentList.Where(p => p.SubDocument_Name.ToLower().Contains(searchText.ToLower()));
        }

        /// <summary>
        /// Uses the same flattening rules as getSubHeaderList, but reads stored data, so no loader
        /// and no connection check are needed. Rows keep the order they have in
        /// fullDataModel.headers.
        /// </summary>
        private void ManageOfflineHeaderData(FullDataModel fullDataModel, string DocId)
        {
            // Picks out the headers of this document first, keeping their order in
            // fullDataModel.headers.
            var tempDocHeaderList = new List<SubHeaderModel>();
            // fullDataModel and its headers must not be null; the constructor has no guard for
            // this.
            foreach (var item in fullDataModel.headers)
            {
                if (item.Document_ID == DocId)
                {
                    tempDocHeaderList.Add(item);
                }
            }

            foreach (var item in tempDocHeaderList)
            {
                // Same row rules as getSubHeaderList. Flattened rows keep only name and location,
                // with flag "N", so a tap opens them as PDFs.
                if (item.SubHeaderName_flag == "N")
                {
                    hasBankValue = true;
                    var listItem = ManageOfflineDocumentData(item.SubHeader_ID);
                    if (listItem != null)
                    {
                        foreach (var subDocument in listItem)
                        {
                            var _model = new SubHeaderModel();
                            _model.SubHeader_Name = subDocument.SubDocument_Name;
                            _model.SubHeader_Location = subDocument.SubDocument_Location;
                            _model.SubDocument_flag = "N";
                            _model.isPdfIconVisible = true;
                            _model.Icon = "pdf";
                            subHeaderList.Add(_model);
                        }
                    }
                }
                else
                {
                    var _model = new SubHeaderModel();
                    _model.Document_ID = item.Document_ID;
                    _model.SubHeader_ID = item.SubHeader_ID;
                    _model.SubHeader_Name = item.SubHeader_Name;
                    _model.Language = item.Language;
                    _model.SubDocument_flag = item.SubDocument_flag;
                    _model.SubHeader_Location = item.SubHeader_Location;
                    _model.isPdfIconVisible = item.SubDocument_flag == "N";
                    _model.Icon = item.SubDocument_flag == "N" ? "pdf" : "arrow_right";
                    subHeaderList.Add(_model);
                }
            }
            // Binds the list even when it is empty. The no-data image is not shown on this path.
            SubHeaderListView.ItemsSource = subHeaderList;
        }

        /// <summary>
        /// Linear scan of fullDataModel.subdocuments for one SubHeader_ID. It returns the field
        /// itself, which the next call replaces with a new list. Returns an empty list when nothing
        /// matches, never null.
        /// </summary>
        private List<SubDocumentModel> ManageOfflineDocumentData(string SubHeaderId)
        {
            subDocumentList = new List<SubDocumentModel>();
            foreach (var item in fullDataModel.subdocuments)
            {
                if (item.SubHeader_ID == SubHeaderId)
                {
                    subDocumentList.Add(item);
                }
            }
            return subDocumentList;
        }

    }
}
