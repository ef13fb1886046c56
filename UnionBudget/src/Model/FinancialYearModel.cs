/*
 * Holds a financial year's ID and its text; documents refer to it by FinYear_ID.
 */
namespace UnionBudget.Model
{
    public class FinancialYearModel
    {
        public string FinYear_ID { get; set; }
        public string FinancialYear { get; set; }
    }
}
