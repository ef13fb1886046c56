namespace UnionBudget.Model
{
    /// <summary>
    /// A budget or survey document as the API sends it, plus the display fields the screens set.
    /// </summary>
    public class MainDocumentModel
    {
        public string Document_ID { get; set; }
        public string Document_name { get; set; }
        public string Document_Location { get; set; }
        public string Sub_header_flag { get; set; }
        public string SubDocument_flag { get; set; }
        public string FinYear_ID { get; set; }
        public string Language { get; set; }
        public string icon_link { get; set; }
        public string HeadingIcon { get; set; }
        public string Icon { get; set; }
        public string ItemBgColor { get; set; }
        public bool IsVisible { get; set; }
    }
}
