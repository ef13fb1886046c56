/*
 * Reply of the app-launch call, with its items in a Data list.
 */
using System.Collections.Generic;
using UnionBudget.Model;

namespace UnionBudget.API.ResponseModel
{
    public class AppLaunchResponseModel
    {
        public List<AppLaunchModel> Data { get; set; }
    }
}
