using System;
using System.IO;
using Xunit;

namespace UnionBudget.Tests
{
    /// <summary>
    /// One test a job, run from the app's start as a person would.
    /// </summary>
    public class JobTests
    {
        private const string Pdf = "(application/pdf, ";

        [Fact]
        public void StartShowsTheSplashThenTheMainPageWithItsMenu()
        {
            using var session = new Session();
            Assert.StartsWith("== SplashScreen ==\nbutton btnHome: Enter", session.Phone.Screen());

            var main = session.Run("tap btnHome", "menu");

            Assert.Contains("== UnionBudgetMainScreen ==", main);
            Assert.Contains("  0: [budget] Union Budget\n  1: [budget] Economic Survey\n  2: [settings] Settings\n  3: [about] About Us\n", main);
        }

        [Fact]
        public void EachMenuItemOpensItsScreenWithItsTitle()
        {
            using var session = new Session();
            session.Run("tap btnHome");

            Assert.Contains("== EconomicSurveyMianScreen \"Economic Survey\" ==", session.Run("menu 1"));
            Assert.Contains("== SettingScreen \"Settings\" ==", session.Run("menu 2"));
            Assert.Contains("== AboutUsScreen \"About Us\" ==", session.Run("menu 3"));
            Assert.Contains("== UnionBudgetMainScreen \"Union Budget\" ==", session.Run("menu 0"));
            Assert.DoesNotContain("-- menu --", session.Phone.Screen());
        }

        [Fact]
        public void MainScreenShowsTheFirstYearsTilesInTheCurrentLanguage()
        {
            using var session = new Session();
            var screen = session.Run("tap btnHome");

            Assert.Contains("button btnSelectYear: 2021-2022", screen);
            Assert.Contains($"  0: [{session.Url}files/icons/speech.png] Budget Speech [pdf]\n" +
                $"  1: [{session.Url}files/icons/expenditure.png] Expenditure Budget [arrow_right]\n" +
                $"  2: {{#FF93C5EB}} [{session.Url}files/icons/document.png] Budget at a Glance [pdf]\n" +
                $"  3: {{#FF93C5EB}} [{session.Url}files/icons/document.png] Key to Budget Documents [pdf]\n" +
                $"  4: [{session.Url}files/icons/receipt.png] Receipt Budget [arrow_right]\n", screen);
            Assert.DoesNotContain("बजट भाषण", screen);
        }

        [Fact]
        public void SearchFiltersTheMainSubHeaderAndSubDocumentLists()
        {
            using var session = new Session();
            session.Run("tap btnHome");

            var main = session.Run("type etSearch GLANCE");
            Assert.Contains("  0: {#FF93C5EB} [" + session.Url + "files/icons/document.png] Budget at a Glance [pdf]\n", main);
            Assert.DoesNotContain("Budget Speech", main);
            Assert.Contains("Budget Speech", session.Run("type etSearch"));

            session.Run("select budgetHeadingCollectionView 1");
            var headers = session.Run("type etSearch defence");
            Assert.Contains("list SubHeaderListView:\n  0: Ministry of Defence [pdf]\n", headers);
            Assert.DoesNotContain("Railways", headers);

            session.Run("type etSearch", "select SubHeaderListView 0");
            var documents = session.Run("type etSearch agri");
            Assert.Contains("list BudgetHeadingList:\n  0: 1-Department of Agriculture [pdf]\n", documents);
            Assert.DoesNotContain("Notes on Demands", documents);
        }

        [Fact]
        public void ChoosingAnotherYearLoadsItsTiles()
        {
            using var session = new Session();
            session.Run("tap btnHome");

            Assert.Contains("picker YearPicker (open): 0 2021-2022 | 1 2020-2021", session.Run("tap btnSelectYear"));
            var screen = session.Run("pick YearPicker 1");

            Assert.Contains("button btnSelectYear: 2020-2021", screen);
            Assert.Contains("  0: [" + session.Url + "files/icons/speech.png] Budget Speech 2020-2021 [pdf]", screen);
            Assert.DoesNotContain("Budget at a Glance", screen);
        }

        [Fact]
        public void RefreshRunsTheLaunchCheckAndReloads()
        {
            using var session = new Session();
            session.Run("tap btnHome", "tap btnSelectYear", "pick YearPicker 1");
            session.Requests.Clear();

            var screen = session.Run("tap refresh");

            Assert.Contains(session.Requests, r => r.Contains("view=isAppLaunch"));
            Assert.Contains(session.Requests, r => r.Contains("view=allData") && r.Contains("FinYear_ID=3"));
            Assert.Contains("Budget at a Glance", screen);
            Assert.Contains("Budget Speech 2020-2021", session.Run("tap btnSelectYear", "pick YearPicker 1"));
        }

        [Fact]
        public void APdfOnlyDocumentOpensInThePdfViewer()
        {
            using var session = new Session();
            session.Run("tap btnHome");

            var opened = session.Run("select budgetHeadingCollectionView 0");

            Assert.Contains("pdf viewer: " + session.Url + "files/3/E/budget_speech.pdf " + Pdf, opened);
            Assert.DoesNotContain("==", opened);
        }

        [Fact]
        public void OnIosAPdfOnlyDocumentOpensInTheWebViewAndShares()
        {
            using var session = new Session(platform: "iOS");
            session.Run("tap btnHome");
            var url = session.Url + "files/3/E/budget_speech.pdf";

            var page = session.Run("select budgetHeadingCollectionView 0");
            var console = Console.Out;
            var shared = new StringWriter();
            Console.SetOut(shared);
            try
            {
                session.Run("tap share");
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("web view: " + url + " " + Pdf, page);
            Assert.Contains("== WebviewScreen ==", page);
            Assert.Contains("label lblHeading: Budget Speech\nweb webView: " + url + "\n", page);
            Assert.DoesNotContain("-- popup", page);
            Assert.Equal("share: Budget Speech " + url, shared.ToString().Trim());
        }

        [Fact]
        public void ADocumentWithSectionsListsThemAndItsCompleteDocument()
        {
            using var session = new Session();
            session.Run("tap btnHome");

            var sections = session.Run("select budgetHeadingCollectionView 1");
            Assert.Contains("label lblHeading: Expenditure Budget\nbutton GetFullPdf: Complete Document [pdf]\n", sections);
            Assert.Contains("list SubHeaderListView:\n" +
                "  0: Expenditure Profile [arrow_right]\n" +
                "  1: Statement of Budget Estimates [pdf]\n" +
                "  2: Ministry of Defence [pdf]\n" +
                "  3: Ministry of Railways [pdf]\n", sections);
            Assert.Contains("pdf viewer: " + session.Url + "files/3/E/expenditure_budget.pdf " + Pdf, session.Run("tap GetFullPdf"));
            Assert.Contains("files/3/E/statement_of_budget_estimates.pdf " + Pdf, session.Run("select SubHeaderListView 1"));
            Assert.Contains("files/3/E/ministry_of_defence.pdf " + Pdf, session.Run("select SubHeaderListView 2"));

            session.Run("back");
            var noLocation = session.Run("select budgetHeadingCollectionView 4");
            Assert.Contains("  0: Receipts at a Glance [pdf]", noLocation);
            Assert.DoesNotContain("GetFullPdf", noLocation);
        }

        [Fact]
        public void AHeaderListsItsSubDocumentsWithTheirDemandNumbers()
        {
            using var session = new Session();
            session.Run("tap btnHome", "select budgetHeadingCollectionView 1");

            var documents = session.Run("select SubHeaderListView 0");

            Assert.Contains("== SubDocumentScreen ==", documents);
            Assert.Contains("label lblHeading: Expenditure Profile", documents);
            Assert.Contains("list BudgetHeadingList:\n" +
                "  0: 1-Department of Agriculture [pdf]\n" +
                "  1: Summary of Expenditure [pdf]\n" +
                "  2: Notes on Demands [pdf]\n", documents);
            Assert.Contains("files/3/E/notes_on_demands.pdf " + Pdf, session.Run("select BudgetHeadingList 2"));
        }

        [Fact]
        public void EconomicSurveyShowsEachYearsDocumentsAndOpensTheirPdfs()
        {
            using var session = new Session();
            session.Run("tap btnHome");

            var first = session.Run("menu 1");
            Assert.Contains("label lblTitle: Economic Survey  2021-2022", first);
            Assert.Contains("list docListView:\n" +
                "  0: Economic Survey Volume 1 [pdf]\n" +
                "  1: Economic Survey Volume 2 [pdf]\n" +
                "  2: Statistical Appendix [arrow_right]\n", first);
            Assert.Contains("pdf viewer: " + session.Url + "files/survey/3/volume_2.pdf " + Pdf, session.Run("select docListView 1"));
            Assert.Equal("", session.Run("select docListView 2"));

            session.Run("tap btnSelectYear");
            var other = session.Run("pick YearPicker 1");
            Assert.Contains("list docListView:\n  0: Economic Survey 2020-2021 [pdf]\n", other);
            Assert.Contains("files/survey/2/economic_survey.pdf " + Pdf, session.Run("select docListView 0"));
        }

        [Fact]
        public void LanguageChangesFromTheMainScreenAndSettingsAndLastsAfterARestart()
        {
            using var session = new Session();
            session.Run("tap btnHome", "menu 3");
            Assert.Contains("label lblAboutUs: The Union Budget app", session.Phone.Screen());

            session.Run("menu 0", "tap btnSelectLang");
            var hindi = session.Run("pick LanguagePicker 1");
            Assert.Contains("label lblTitle: केंद्रीय बजट\nlabel: भाषा बदलें\nbutton btnSelectLang: हिन्दी", hindi);
            Assert.Contains("  0: [" + session.Url + "files/icons/speech.png] बजट भाषण [pdf]", hindi);
            Assert.DoesNotContain("Budget Speech", hindi);
            Assert.Contains("\"H\"", File.ReadAllText(session.PropertiesFile));

            session.Restart();
            session.Run("tap btnHome");
            Assert.Contains("label lblAboutUs: केंद्रीय बजट ऐप", session.Run("menu 3"));
            Assert.Contains("radio RbEnglish: ( )\nlabel: English\nradio RbHindi: (x)", session.Run("menu 2"));

            var english = session.Run("tap RbEnglish");
            Assert.Contains("== UnionBudgetMainScreen ==\ntoolbar refresh: [refresh]\nlabel lblTitle: Union Budget", english);
            Assert.Contains("\"E\"", File.ReadAllText(session.PropertiesFile));
        }

        [Fact]
        public void DetailsScreenAsksForItsOwnDocument()
        {
            using var session = new Session();
            session.Run("tap btnHome");
            session.Requests.Clear();

            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                ((Xamarin.Forms.MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PushAsync(new Views.UnionBudget.UnionBudgetDetailsScreen("22", "Expenditure Budget")));
            var shown = session.Run("wait 0");

            Assert.Contains("== UnionBudgetDetailsScreen ==", shown);
            Assert.Contains(session.Requests, r => r.Contains("view=subDocumentList") && r.Contains("Document_ID=22"));
        }

        [Fact]
        public void LocalPdfScreenShowsTheFileItIsGiven()
        {
            using var session = new Session();
            session.Run("tap btnHome");
            string Open(string fileName)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    ((Xamarin.Forms.MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PushAsync(new Views.LocalPDFScreen(fileName)));
                return session.Run("wait 0");
            }
            var file = "UnionBudget.Tests." + Guid.NewGuid() + ".pdf";
            File.WriteAllBytes(file, new byte[618]);
            try
            {
                var shown = Open(file);

                Assert.Contains("web view: " + file + " (618 bytes)\n== LocalPDFScreen ==", shown);
                Assert.Contains("web pdfWebView: " + file + "\n", shown);
            }
            finally
            {
                File.Delete(file);
            }
            Assert.Contains("web view: missing.pdf (not found)\n", Open("missing.pdf"));
        }
    }
}
