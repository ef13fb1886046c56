/*
 * Reply of the main document call, with items under the documents key.
 */
using System.Collections.Generic;
using UnionBudget.Model;

namespace UnionBudget.API.ResponseModel
{
  public class DocumentResponseModel 
    {
     public List<MainDocumentModel> documents { get; set; }
    }
}
