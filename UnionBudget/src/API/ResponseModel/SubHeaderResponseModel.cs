/*
 * Reply of the sub-header list call, with items under the sub_header key.
 */
using System.Collections.Generic;
using UnionBudget.Model;

namespace UnionBudget.API.ResponseModel
{
  public class SubHeaderResponseModel
    {
       public List<SubHeaderModel> sub_header { get; set; }
    }
}
