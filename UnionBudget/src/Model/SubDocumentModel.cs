/*
 * A sub-document of a section, matched to it by SubHeader_ID, with its name and location.
 */
namespace UnionBudget.Model
{
    public class SubDocumentModel
    {
        public string SubHeader_ID { get; set; }
        public string SubDocument_Name { get; set; }
        public string SubDocument_Location { get; set; }
        public string demand_no { get; set; }
    }
}
