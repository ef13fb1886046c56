namespace UnionBudget.Model
{
    /// <summary>
    /// A section of a document. SubHeaderName_flag "N" means its sub-documents stand in its place;
    /// SubDocument_flag "N" means the section itself is a PDF.
    /// </summary>
    public class SubHeaderModel
    {
        public string SubHeader_ID { get; set; }
        public string SubHeader_Name { get; set; }
        public string SubHeader_Location { get; set; }
        public string SubHeaderName_flag { get; set; }
        public string SubDocument_flag { get; set; }
        public string Document_ID { get; set; }
        public string Language { get; set; }
        public bool isPdfIconVisible { get; set; }
        public string Icon { get; set; }
    }
}
