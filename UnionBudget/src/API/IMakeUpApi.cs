/*
 * Declares the Refit HTTP client for the budget service: each method sends a GET and turns the
 * JSON reply into a response model. Refit sends the argument's properties as query-string values,
 * so where methods share one path those values decide what the server returns.
 */
using Refit;
using System.Threading.Tasks;
using UnionBudget.API.RequestModel;
using UnionBudget.API.ResponseModel;

namespace UnionBudget.API
{
    public interface IMakeUpApi
    {
        [Get("/budgetapi/apicontroller.php")]
        Task<FinancialYearResponseModel> GetFinancialYear(object o);

        [Get("/budgetapi/apicontroller.php")]
        Task<DocumentResponseModel> GetMainDocumentList(object o);

        [Get("/budgetapi/apicontroller.php")]
        Task<SubHeaderResponseModel> GetSubHeaderList(object o);

        [Get("/budgetapi/apicontroller.php")]
        Task<SubDocumentResponseModel> GetSubDocumentsList(object o);
        [Get("/budgetapi/apicontroller.php")]
        Task<FullDataResponseModel> GetFullData(object o);

        /// <summary>
        /// These two calls go to a separate path, yet reuse the same response models as the budget
        /// calls.
        /// </summary>
        [Get("/ecoapi/apicontroller.php")]
        Task<FinancialYearResponseModel> GetEcoFinancialYear(object o);

        [Get("/ecoapi/apicontroller.php")]
        Task<DocumentResponseModel> GetEcoapiMainDocumentList(object o);

        [Get("/budgetapi/apicontroller.php")]
        Task<AppLaunchResponseModel> GetIsAppLaunch(object o);
    }
}
