/*
 * Query fields sent with API requests; Refit uses these property names as the query-string keys.
 */
namespace UnionBudget.API.RequestModel
{
    public class BaseRequestModel
    {
        public string FinYear_ID { get; set; }
        public string Language { get; set; }
        public string view { get; set; }
        public string Document_ID { get; set; }
        public string SubHeader_ID { get; set; }
    }
}
