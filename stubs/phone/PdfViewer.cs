// Part of the stand-in for the phone: its PDF viewer, which the Android head hands the app as
// IDependencyPDF. It downloads the document and shows what it got on the console.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnionBudget.Phone
{
    public class PdfViewer : IDependencyPDF
    {
        private readonly Action<string> log;
        private int downloads;

        public PdfViewer(Action<string> log)
        {
            this.log = log;
        }

        /// <summary>
        /// True while a download is under way.
        /// </summary>
        public bool Busy => Volatile.Read(ref downloads) > 0;

        public void OpenPDF(string url)
        {
            _ = Download("pdf viewer", url);
        }

        /// <summary>
        /// Fetches url and logs its content type and size, or the error; true when it was found.
        /// </summary>
        public async Task<bool> Download(string viewer, string url)
        {
            Interlocked.Increment(ref downloads);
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
            finally
            {
                Interlocked.Decrement(ref downloads);
            }
        }
    }
}
