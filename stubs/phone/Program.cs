// Stand-in for the phone (see README): starts the app in the console and reads a person's taps
// as commands from standard input, one a line.
using System;
using System.IO;

namespace UnionBudget.Phone
{
    public static class Program
    {
        /// <summary>
        /// Settings: UNIONBUDGET_URL (the API server, by default the app's own baseUrl),
        /// UNIONBUDGET_PLATFORM (Android, or iOS) and UNIONBUDGET_PROPERTIES (the file that keeps
        /// the app's saved settings).
        /// </summary>
        public static void Main()
        {
            var baseUrl = Environment.GetEnvironmentVariable("UNIONBUDGET_URL");
            if (!string.IsNullOrEmpty(baseUrl) && !baseUrl.EndsWith("/"))
            {
                baseUrl += "/";
            }
            var platform = Environment.GetEnvironmentVariable("UNIONBUDGET_PLATFORM");
            var properties = Environment.GetEnvironmentVariable("UNIONBUDGET_PROPERTIES");
            if (string.IsNullOrEmpty(properties))
            {
                properties = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnionBudget", "properties.json");
            }

            using var phone = new Phone(string.IsNullOrEmpty(platform) ? "Android" : platform, string.IsNullOrEmpty(baseUrl) ? null : baseUrl, properties);
            Console.Write(phone.Output());
            string command;
            while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + command);
                }
                Console.Write(phone.Run(command));
            }
        }
    }
}
