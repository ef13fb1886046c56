namespace UnionBudget.Global
{
    public static class ConstantClass
    {
        /// <summary>
        /// The API server. Paths are appended to it, so it ends in "/"; the host sets it from its
        /// settings before the app loads.
        /// </summary>
        public static string baseUrl = "http://localhost:5000/";

        /// <summary>
        /// Key of the saved language in Application.Properties.
        /// </summary>
        public const string Language = "Language";

        /// <summary>
        /// "E" for English or "H" for Hindi; documents are filtered on it.
        /// </summary>
        public static string CurrentLanguage = "E";

        public const string NoInternetConnectionText = "No internet connection. Please check your connection and try again.";
        public const string SomethingWentWrong = "Something went wrong. Please try again later.";
        public const string Ok = "OK";

        public const string AboutUsEnglish = "The Union Budget app brings the budget documents and the economic survey of each financial year to your phone. Choose a year, open a document or one of its sections as a PDF, search them by name, and read them in English or Hindi.";
        public const string AboutUsHindi = "केंद्रीय बजट ऐप हर वित्तीय वर्ष के बजट दस्तावेज़ और आर्थिक सर्वेक्षण आपके फ़ोन पर लाता है। वर्ष चुनें, कोई दस्तावेज़ या उसका कोई भाग PDF के रूप में खोलें, उन्हें नाम से खोजें, और उन्हें अंग्रेज़ी या हिन्दी में पढ़ें।";

        // The view name of each API call.
        public const string isAppLaunchController = "isAppLaunch";
        public const string financialYearController = "financialYear";
        public const string AllDataController = "allData";
        public const string documentListController = "documentList";
        public const string subHeaderController = "subHeader";
        public const string subDocumentListController = "subDocumentList";
    }
}
