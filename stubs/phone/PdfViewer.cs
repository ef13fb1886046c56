// Part of the stand-in for the phone: its PDF viewer, which the Android head hands the app as
// IDependencyPDF. It downloads the document and shows what it got on the console.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnionBudget.Phone
{
    public class PdfViewer : IDependencyPDF
    {
        private readonly Action<string> log;

        public PdfViewer(Action<string> log)
        {
            this.log = log;
        }

        public void OpenPDF(string url)
        {
            _ = Download("pdf viewer", url, log);
        }

        /// <summary>
        /// Fetches url and logs its content type and size, or the error; true when it was found.
        /// </summary>
        public static async Task<bool> Download(string viewer, string url, Action<string> log)
        {
            try
            {
                using var client = new HttpClient();
                using var response = await client.GetAsync(url);
                var body = await response.Content.ReadAsByteArrayAsync();
                log(response.IsSuccessStatusCode
                    ? $"{viewer}: {url} ({response.Content.Headers.ContentType?.MediaType}, {body.Length} bytes)"
                    : $"{viewer}: {url} (HTTP {(int)response.StatusCode} {response.ReasonPhrase})");
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is InvalidOperationException || ex is TaskCanceledException)
            {
                log($"{viewer}: {url} ({ex.Message})");
                return false;
            }
        }
    }
}
