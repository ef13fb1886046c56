/*
 * Loads the sub-documents of one document from the remote API each time the page appears, with a
 * loading popup shown during the request. The constructor stores the document ID and creates the
 * loader and list once. OnAppearing starts the fetch, which builds the request, calls the Refit
 * client, closes any open popups, shows one snackbar with the outcome and appends returned
 * sub-documents to the list.
 */
using Refit;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnionBudget.API;
using UnionBudget.API.RequestModel;
using UnionBudget.API.ResponseModel;
using UnionBudget.Global;
using UnionBudget.Model;
using UnionBudget.Views.PopupView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UnionBudget.Views.UnionBudget
{
    public partial class UnionBudgetDetailsScreen : ContentPage
    {
        /// <summary>
        /// One loader is created in the constructor and reused by every fetch.
        /// </summary>
        LoaderViewScreen loaderViewScreen;
        List<SubDocumentModel> subDocumentList;

        string docId;
        string heading;

        public UnionBudgetDetailsScreen(string docId, string heading)
        {
            InitializeComponent();

            this.docId = docId;
            this.heading = heading;

            loaderViewScreen = new LoaderViewScreen();
            subDocumentList = new List<SubDocumentModel>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The call is not awaited, so OnAppearing returns before data arrives, and each return
            // to the page sends another request.
            getDocumentList(docId);
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it; failures are handled only by
        /// its own catch block.
        /// </summary>
        async void getDocumentList(string docId)
        {
            try
            {
                // The request combines the sub-document view name from ConstantClass, the given
                // document ID and the current language.
                var model = new BaseRequestModel
                {
                    view = ConstantClass.subDocumentListController,
                    Document_ID = docId,
                    Language = ConstantClass.CurrentLanguage
                };

                using HttpClient client = new HttpClient(new HttpLoggingHandler(null));
                client.BaseAddress = new Uri(ConstantClass.baseUrl);

                // The client is disposed when the method's scope ends, after the awaited request.
                var services = RestService.For<IMakeUpApi>(client);

                await PopupNavigation.Instance.PushAsync(loaderViewScreen, true);

                SubDocumentResponseModel response = await services.GetSubDocumentsList(model);


                if (response != null)
                {
                    // PopAllAsync throws when no popup is open, so the stack is checked first. The
                    // loader may already be gone, or was never pushed if the call failed before the
                    // push.
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAllAsync(true);

                    CustomSnackBar.ShowBar(ConstantClass.Ok, CustomSnackBarType.Success, null, "");

                    // A null or empty sub_documents list leaves the list unchanged, though the
                    // success snackbar has already been shown.
                    if (response.sub_documents != null && response.sub_documents.Count > 0)
                    {
                        // Results are appended, and the list is not cleared before a fetch.
                        subDocumentList.AddRange(response.sub_documents);
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAllAsync(true);

                    CustomSnackBar.ShowBar(ConstantClass.SomethingWentWrong, CustomSnackBarType.Warning, null, "");
                }
            }
            catch (Exception ex)
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAllAsync(true);

                // An empty string is used when Message is null.
                CustomSnackBar.ShowBar(ex.Message ?? "", CustomSnackBarType.Error, null, "");
            }
        }
    }
}
