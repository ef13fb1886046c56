// Stand-in for Xamarin.Essentials' Launcher: in place of the phone's app for a link, it prints
// the link it would open.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(string uri)
        {
            return Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out _));
        }

        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("launcher: open " + uri);
            return Task.CompletedTask;
        }
    }
}
