using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading.Tasks; using UnionBudget.Model; namespace UnionBudget.API.ResponseModel { 
/// <summary>
/// Payload of GetFullData. Data is null if that key is absent.
/// </summary>
public class FullDataResponseModel { public FullDataModel Data { get; set; } } }
