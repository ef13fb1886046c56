/*
 * Shows the budget documents for one financial year, in the current language. When the page is
 * built with internet access, it asks the server whether the app may launch. If it may, it loads
 * the year list, picks the first year and loads that year's documents into a searchable list. Each
 * of the three requests shows the shared loader popup and pops all popups when it ends; a failure
 * shows a snack bar. Tapping a document either opens its PDF or goes to a sub-header screen.
 * Changing the language saves the choice and rebuilds the main page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using UnionBudget.API;
using UnionBudget.API.RequestModel;
using UnionBudget.API.ResponseModel;
using UnionBudget.Global;
using UnionBudget.Model;
using Refit;
using UnionBudget.Views.PopupView;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace UnionBudget.Views.UnionBudget
{
    public partial class UnionBudgetMainScreen : ContentPage
    {
        /// <summary>
        /// One loader popup instance is used by all three requests. It is pushed before each
        /// request and removed by PopAllAsync.
        /// </summary>
        LoaderViewScreen loaderViewScreen;
        /// <summary>
        /// Holds the selected year's documents in the current language, plus one blank entry at the
        /// end. GetFilterData filters this list for the collection view.
        /// </summary>
        private List<MainDocumentModel> budgetList;
        /// <summary>
        /// Is in the same order as YearPicker.ItemsSource, so a picker index maps straight into
        /// this list.
        /// </summary>
        private List<FinancialYearModel> financialYearList;
        private string selectedYear;
        private string selectedYrId;
        private string title;
        /// <summary>
        /// Set only when a full-data response has non-null Data. It is passed on to
        /// SubHeaderScreen.
        /// </summary>
        private FullDataModel fullDataModel;
        public UnionBudgetMainScreen()
        {
            InitializeComponent();
            loaderViewScreen = new LoaderViewScreen();
            budgetList = new List<MainDocumentModel>();
            financialYearList = new List<FinancialYearModel>();

            title = lblTitle.Text;
            // "E" selects index 0 and any other value selects index 1. Setting SelectedIndex
            // raises LanguagePicker_SelectedIndexChanged. For "E" or "H" the language already
            // matches, so that handler only updates the button text.
            if (ConstantClass.CurrentLanguage == "E")
            {
                btnSelectLang.Text = "English";
                LanguagePicker.SelectedIndex = 0;
            }
            else
            {
                btnSelectLang.Text = "हिन्दी";
                LanguagePicker.SelectedIndex = 1;
            }

            // Loading starts only if there is internet access when the page is built. Otherwise
            // the refresh button must start it later.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                CheckAppLaunch();
            }
            else
            {
                CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error, null, "");
            }
        }

        protected override void OnAppearing()
        {
        }

        /// <summary>
        /// Is async void, so callers cannot await it, and every exception is caught here. If
        /// is_launch is 1, the alert is hidden and the year list is loaded. Any other value shows
        /// alert_msg instead. A null or empty Data list changes nothing on screen.
        /// </summary>
        async void CheckAppLaunch()
        {
            try
            {
                BaseRequestModel baseRequestModel = new BaseRequestModel
                {
                    view = ConstantClass.isAppLaunchController
                };
                await PopupNavigation.Instance.PushAsync(loaderViewScreen);
                using HttpClient client = new HttpClient(new HttpLoggingHandler())
                {
                    BaseAddress = new Uri(ConstantClass.baseUrl)
                };
                IMakeUpApi service = RestService.For<IMakeUpApi>(client);
                AppLaunchResponseModel responseModel = await service.GetIsAppLaunch(baseRequestModel);
                if (responseModel != null)
                {
                    // Pops every open popup, not only the loader, and only when at least one is
                    // open.
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                    if (responseModel.Data != null && responseModel.Data.Count > 0)
                    {
                        if (responseModel.Data[0].is_launch == 1)
                        {
                            stckAppLaunch.IsVisible = false;
                            // Runs after the loader is popped, so it pushes its own loader. It is
                            // not awaited, so this method finishes before the years arrive.
                            getFinancialYearList();
                        }
                        else
                        {
                            stckAppLaunch.IsVisible = true;
                            lblAlertMsg.Text = responseModel.Data[0].alert_msg;
                        }
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                    CustomSnackBar.ShowBar(ConstantClass.SomethingWentWrong, CustomSnackBarType.Error, null, "");
                }
            }
            catch (Exception ex)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync();
                }
                CustomSnackBar.ShowBar(ex.Message ?? "", CustomSnackBarType.Error, null, "");
            }
        }


        /// <summary>
        /// Loads the year list into the picker. It then starts loading the first year's documents,
        /// but only when the list has at least one entry.
        /// </summary>
        async void getFinancialYearList()
        {
            // The list is cleared before the request. On a failed or empty response, the picker is
            // left with no years and btnSelectYear_Clicked does nothing. The picker's choice is
            // cleared too, so that after a refresh picking any year raises SelectedIndexChanged.
            financialYearList.Clear();
            YearPicker.SelectedIndex = -1;
            try
            {
                BaseRequestModel baseRequestModel = new BaseRequestModel
                {
                    view = ConstantClass.financialYearController
                };
                await PopupNavigation.Instance.PushAsync(loaderViewScreen);
                using HttpClient client = new HttpClient(new HttpLoggingHandler())
                {
                    BaseAddress = new Uri(ConstantClass.baseUrl)
                };
                IMakeUpApi service = RestService.For<IMakeUpApi>(client);
                FinancialYearResponseModel responseModel = await service.GetFinancialYear(baseRequestModel);
                if (responseModel != null)
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                    if (responseModel.finYear != null && responseModel.finYear.Count > 0)
                    {
                        financialYearList.AddRange(responseModel.finYear);
                        // The first year in server order becomes the default. For example, with
                        // years [A, B], A is shown on the button and A's documents are loaded.
                        selectedYear = financialYearList[0].FinancialYear;
                        btnSelectYear.Text = selectedYear;
                        selectedYrId = financialYearList[0].FinYear_ID;
                        // Is not awaited and pushes its own loader after this one has been popped.
                        getFullData(selectedYrId);
                    }
                    else
                    {
                        btnSelectYear.Text = "Select Year";
                    }
                    // Set even when the list is empty, so the picker then offers no years.
                    YearPicker.ItemsSource = financialYearList;
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                    CustomSnackBar.ShowBar(ConstantClass.SomethingWentWrong, CustomSnackBarType.Warning, null, "");
                }
            }
            catch (Exception ex)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync();
                }
                CustomSnackBar.ShowBar(ex.Message ?? "", CustomSnackBarType.Error, null, "");
            }
        }


        /// <summary>
        /// Fetches all data for YearId. When Data is present, ManageOfflineData builds the list for
        /// the collection view.
        /// </summary>
        async void getFullData(string YearId)
        {
            // The no-data image is hidden before the request. It is shown again only on a null
            // Data, a null response, or an exception. The documents of the year shown before are
            // dropped, so a failed request shows none of them under the new year.
            lblNoData.IsVisible = false;
            budgetList.Clear();
            try
            {
                BaseRequestModel baseRequestModel = new BaseRequestModel
                {
                    view = ConstantClass.AllDataController,
                    FinYear_ID = YearId,
                };
                await PopupNavigation.Instance.PushAsync(loaderViewScreen);
                using HttpClient client = new HttpClient(new HttpLoggingHandler())
                {
                    BaseAddress = new Uri(ConstantClass.baseUrl)
                };
                IMakeUpApi service = RestService.For<IMakeUpApi>(client);
                FullDataResponseModel responseModel = await service.GetFullData(baseRequestModel);
                if (responseModel != null)
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                    if (responseModel.Data != null)
                    {
                        fullDataModel = responseModel.Data;
                        ManageOfflineData(responseModel.Data);
                    }
                    else
                    {
                        lblNoData.IsVisible = true;
                    }
                    // Sets the unfiltered list. Search text typed earlier is not applied again
                    // until the text changes.
                    budgetHeadingCollectionView.ItemsSource = GetFilterData();
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                    lblNoData.IsVisible = true;
                    budgetHeadingCollectionView.ItemsSource = GetFilterData();
                    CustomSnackBar.ShowBar(ConstantClass.SomethingWentWrong, CustomSnackBarType.Error, null, "");
                }
            }
            catch (Exception ex)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync();
                }
                lblNoData.IsVisible = true;
                budgetHeadingCollectionView.ItemsSource = GetFilterData();
                CustomSnackBar.ShowBar(ex.Message ?? "", CustomSnackBarType.Error, null, "");
            }
        }

        /// <summary>
        /// Opens the URL only if the launcher reports that it can open it. Otherwise it does
        /// nothing.
        /// </summary>
        public async Task OpenPDFAsync(string url)
        {
            if (await Launcher.CanOpenAsync(url))
            {
                await Launcher.OpenAsync(url);
            }
        }

        private void btnSelectYear_Clicked(object sender, EventArgs e)
        {
            // When no years have loaded, tapping does nothing instead of opening an empty picker.
            if (financialYearList.Count > 0)
            {
                YearPicker.Focus();
            }
        }

        private void YearPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the -1 that getFinancialYearList sets when it clears the picker.
            if (YearPicker.SelectedIndex > -1)
            {
                // The index is valid because the picker's ItemsSource is financialYearList itself.
                var selectedObj = financialYearList[YearPicker.SelectedIndex];
                selectedYear = selectedObj.FinancialYear;
                selectedYrId = selectedObj.FinYear_ID;
                btnSelectYear.Text = selectedObj.FinancialYear;
                // Closes the picker before the data request pushes the loader.
                YearPicker.Unfocus();
                getFullData(selectedYrId);
            }
        }

        /// <summary>
        /// Does the same as etSearch_TextChanged. Both send the new text to GetFilterData.
        /// </summary>
        private void SbMain_TextChanged(object sender, TextChangedEventArgs e)
        {
            budgetHeadingCollectionView.ItemsSource = GetFilterData(e.NewTextValue);
        }

        /// <summary>
        /// Null or empty text returns budgetList itself. Any other text keeps the entries whose
        /// Document_name contains it, ignoring case through ToLower. For example, "bud" matches
        /// "Budget at a Glance". The blank entry at the end has an empty name, so any non-empty
        /// search drops it.
        /// </summary>
        private IEnumerable<MainDocumentModel> GetFilterData(string searchText = null)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return budgetList;
            }
            else
            {
                // Where is deferred, so the filter runs when the collection view enumerates the
                // result.
                return budgetList.Where(p =>
                    p.Document_name.ToLower().Contains(searchText.ToLower())
                );
            }
        }

        private void etSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            budgetHeadingCollectionView.ItemsSource = GetFilterData(e.NewTextValue);
        }


        /// <summary>
        /// A document with both flags "N" is a leaf and opens as a PDF. Any other entry with a
        /// non-empty name opens a sub-header screen. The blank entry at the end has null flags and
        /// an empty name, so tapping it only clears the selection.
        /// </summary>
        async void budgetHeadingCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedObj = (MainDocumentModel)e.CurrentSelection.FirstOrDefault();

            if (selectedObj != null)
            {
                if (selectedObj.SubDocument_flag == "N" && selectedObj.Sub_header_flag == "N")
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                        {
                            // On Android the full URL (baseUrl plus Document_Location) goes to the
                            // platform PDF service. Other platforms pass the relative location to
                            // WebviewScreen.
                            DependencyService.Get<IDependencyPDF>().OpenPDF(ConstantClass.baseUrl + selectedObj.Document_Location);
                        }
                        else
                        {
                            await Navigation.PushAsync(new WebviewScreen(selectedObj.Document_name, selectedObj.Document_Location, lblTitle.Text));
                        }
                    }
                    else
                    {
                        CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error, null, "");
                    }
                }
                else if (!string.IsNullOrEmpty(selectedObj.Document_name))
                {
                    // Passes the year's full data model along with the document's ID, name,
                    // location and year ID.
                    await Navigation.PushAsync(new SubHeaderScreen(selectedObj.Document_ID, selectedObj.Document_name, lblTitle.Text, selectedObj.Document_Location, selectedObj.FinYear_ID, fullDataModel));
                }
            }
            ((CollectionView)sender).SelectedItem = null;
        }

        private void btnSelectLang_Clicked(object sender, EventArgs e)
        {
            LanguagePicker.Focus();
        }

        /// <summary>
        /// Index 0 is English and index 1 is Hindi, as in the constructor. Work happens only when
        /// the chosen language differs from CurrentLanguage. The choice is saved to
        /// Application.Properties before MainPage is replaced, so the rebuilt pages use the new
        /// locale.
        /// </summary>
        private async void LanguagePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSelectLang.Text = LanguagePicker.SelectedItem.ToString();
            if (LanguagePicker.SelectedIndex == 0)
            {
                if (ConstantClass.CurrentLanguage != "E")
                {
                    DependencyService.Get<ILocalize>().SetLocale();
                    // English leaves CultureCode empty, while Hindi sets it to "hi".
                    App.CultureCode = string.Empty;
                    ConstantClass.CurrentLanguage = "E";
                    Application.Current.Properties[ConstantClass.Language] = "E";
                    await Application.Current.SavePropertiesAsync();
                    Application.Current.MainPage = new MainMasterDetailsPage();
                }
            }
            else if (LanguagePicker.SelectedIndex == 1)
            {
                if (ConstantClass.CurrentLanguage != "H")
                {
                    DependencyService.Get<ILocalize>().ChangeLocale("hi");
                    App.CultureCode = "hi";
                    ConstantClass.CurrentLanguage = "H";
                    Application.Current.Properties[ConstantClass.Language] = "H";
                    await Application.Current.SavePropertiesAsync();
                    Application.Current.MainPage = new MainMasterDetailsPage();
                }
            }
        }


        /// <summary>
        /// Rebuilds budgetList from the year's documents. It keeps only the documents whose
        /// Language equals CurrentLanguage and copies each into a new MainDocumentModel with
        /// display fields added.
        /// </summary>
        private void ManageOfflineData(FullDataModel fullData)
        {
            budgetList.Clear();
            List<MainDocumentModel> tempList = new List<MainDocumentModel>();
            foreach (var item in fullData.documents)
            {
                if (item.Language == ConstantClass.CurrentLanguage)
                {
                    tempList.Add(item);
                }
            }
            foreach (MainDocumentModel item in tempList)
            {
                MainDocumentModel newDocument = new MainDocumentModel();
                newDocument.Document_ID = item.Document_ID;
                newDocument.Document_Location = item.Document_Location;
                newDocument.Document_name = item.Document_name;
                newDocument.Sub_header_flag = item.Sub_header_flag;
                newDocument.FinYear_ID = item.FinYear_ID;
                newDocument.SubDocument_flag = item.SubDocument_flag;
                newDocument.Language = item.Language;
                // Makes the icon link absolute by prefixing baseUrl.
                newDocument.HeadingIcon = ConstantClass.baseUrl + item.icon_link;
                newDocument.IsVisible = true;
                // Document IDs "23" and "24" get a fixed background color. The other documents
                // keep the default.
                if (newDocument.Document_ID == "23" || newDocument.Document_ID == "24")
                {
                    newDocument.ItemBgColor = "#93C5EB";
                }
                // Uses the same leaf rule as the selection handler: "pdf" for documents that open
                // directly and "arrow_right" for those that lead to a sub-header screen.
                if (item.SubDocument_flag == "N" && item.Sub_header_flag == "N")
                {
                    newDocument.Icon = "pdf";
                }
                else
                {
                    newDocument.Icon = "arrow_right";
                }
                budgetList.Add(newDocument);
            }
            // Adds a blank entry after the documents. With three matching documents, budgetList
            // holds four entries.
            MainDocumentModel dummyObj = new MainDocumentModel();
            dummyObj.Document_name = "";
            budgetList.Add(dummyObj);
            budgetHeadingCollectionView.ItemsSource = GetFilterData();
        }

        /// <summary>
        /// Runs the whole chain again from the launch check. The launch check reloads the years,
        /// and the year list reloads the first year's documents.
        /// </summary>
        void refresh_Clicked(System.Object sender, System.EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                CheckAppLaunch();
            }
            else
            {
                CustomSnackBar.ShowBar(ConstantClass.NoInternetConnectionText, CustomSnackBarType.Error, null, "");
            }
        }
    }
}
