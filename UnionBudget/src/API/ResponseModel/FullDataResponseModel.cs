/*
 * Outer reply of the full-data call; its Data object carries all three lists.
 */
namespace UnionBudget.API.ResponseModel
{
    public class FullDataResponseModel
    {
        public FullDataModel Data { get; set; }
    }
}
