// Stand-in for Xamarin.Essentials' Share: in place of the phone's share sheet, it prints what
// would be shared.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine("share: " + request.Title + " " + request.Uri);
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Uri { get; set; }
        public string Title { get; set; }
    }
}
