/*
 * Reply of the sub-document list call, with items under the sub_documents key.
 */
using System.Collections.Generic;
using UnionBudget.Model;

namespace UnionBudget.API.ResponseModel
{
  public class SubDocumentResponseModel
    {
        public List<SubDocumentModel> sub_documents { get; set; }
    }
}
