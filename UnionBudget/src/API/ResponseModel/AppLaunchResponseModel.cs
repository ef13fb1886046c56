using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading.Tasks; using UnionBudget.Model; namespace UnionBudget.API.ResponseModel { 
/// <summary>
/// Stays null when the response has no Data field.
/// </summary>
public class AppLaunchResponseModel { public List<AppLaunchModel> Data { get; set; } } }
