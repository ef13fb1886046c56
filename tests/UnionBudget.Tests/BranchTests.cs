using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace UnionBudget.Tests
{
    /// <summary>
    /// The branches the jobs rest on: a closed launch, a server that fails, a year with no
    /// documents, and no connection.
    /// </summary>
    public class BranchTests
    {
        [Fact]
        public void ALaunchOtherThanOneKeepsTheOverlayWithTheServersMessage()
        {
            var data = Session.Data(d => d["launch"] = JsonNode.Parse("[{\"is_launch\": 0, \"alert_msg\": \"Back after the budget speech\"}]"));
            using var session = new Session(data);

            var screen = session.Run("tap btnHome");

            Assert.EndsWith("list budgetHeadingCollectionView:\nlabel lblAlertMsg: Back after the budget speech\n", screen);
            Assert.DoesNotContain(session.Requests, r => r.Contains("view=financialYear"));
        }

        [Fact]
        public void AServerThatIsDownOrAnswersNothingIsShown()
        {
            using (var empty = new Session(answer: r => r.Query["view"] == "allData" ? "" : null))
            {
                var screen = empty.Run("tap btnHome");
                Assert.Contains("image lblNoData: [no_record_found]", screen);
            }

            using var session = new Session();
            session.Run("tap btnHome");
            session.StopServer();
            Assert.Contains("alert Error: Connection refused", session.Run("tap refresh"));
            var otherYear = session.Run("tap btnSelectYear", "pick YearPicker 1");
            Assert.EndsWith("list budgetHeadingCollectionView:\nimage lblNoData: [no_record_found]\n", otherYear);
        }

        [Fact]
        public void AYearWithNoDocumentsShowsNoTiles()
        {
            var data = Session.Data(d =>
            {
                var documents = d["budgetapi"]["documents"].AsArray();
                foreach (var document in documents.Where(x => (string)x["FinYear_ID"] == "3").ToList())
                {
                    documents.Remove(document);
                }
            });
            using var session = new Session(data);

            var screen = session.Run("tap btnHome");

            Assert.Contains("button btnSelectYear: 2021-2022", screen);
            Assert.EndsWith("list budgetHeadingCollectionView:\n", screen);
            Assert.Contains("Budget Speech 2020-2021", session.Run("tap btnSelectYear", "pick YearPicker 1"));
        }

        [Fact]
        public void WithNoConnectionTheAppSaysSo()
        {
            var start = new ProcessStartInfo("unshare", "-n dotnet " + Path.Combine(System.AppContext.BaseDirectory, "UnionBudget.Phone.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            start.Environment["UNIONBUDGET_PROPERTIES"] = Session.NewFile();
            using var phone = Process.Start(start);
            phone.StandardInput.Write("tap btnHome\n");
            phone.StandardInput.Close();
            var output = phone.StandardOutput.ReadToEnd();
            phone.WaitForExit();

            Assert.Contains("> tap btnHome\nalert Error: No internet connection. Please check your connection and try again. [OK]\n", output);
            Assert.EndsWith("list budgetHeadingCollectionView:\n", output);
        }
    }
}
