/*
 * Reply of the financial year call, with items under the finYear key.
 */
using System.Collections.Generic;
using UnionBudget.Model;

namespace UnionBudget.API.ResponseModel
{
  public class FinancialYearResponseModel
    {
        public List<FinancialYearModel> finYear { get; set; }
    }
}
