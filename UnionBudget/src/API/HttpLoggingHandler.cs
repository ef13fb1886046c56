using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnionBudget.API
{
    /// <summary>
    /// Writes each request and its response to the debug output and passes both on unchanged.
    /// </summary>
    public class HttpLoggingHandler : DelegatingHandler
    {
        public HttpLoggingHandler(HttpMessageHandler innerHandler = null)
            : base(innerHandler ?? new HttpClientHandler())
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Debug.WriteLine($"Request: {request.Method} {request.RequestUri}");
            var response = await base.SendAsync(request, cancellationToken);
            Debug.WriteLine($"Response: {(int)response.StatusCode} {request.RequestUri}");
            return response;
        }
    }
}
