using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using UnionBudget.Phone;
using UnionBudget.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnionBudget.Tests
{
    /// <summary>
    /// The app on the phone stand-in, fed by the stand-in server on a free port.
    /// </summary>
    public sealed class Session : IDisposable
    {
        private readonly WebApplication server;
        private readonly string platform;
        public readonly string PropertiesFile;
        public readonly string Url;
        public readonly List<string> Requests = new List<string>();
        public Phone.Phone Phone { get; private set; }

        /// <param name="data">a data file of the server's; its own by default</param>
        /// <param name="answer">answers a request in the server's place when it returns a body</param>
        public Session(string data = null, string platform = "Android", Func<HttpRequest, string> answer = null)
        {
            var args = new List<string> { "--urls", "http://127.0.0.1:0" };
            if (data != null)
            {
                args.AddRange(new[] { "--data", data });
            }
            server = ApiServer.Create(args.ToArray());
            server.Use(async (context, next) =>
            {
                lock (Requests)
                {
                    Requests.Add(context.Request.Path + context.Request.QueryString);
                }
                var body = answer?.Invoke(context.Request);
                if (body == null)
                {
                    await next();
                }
                else
                {
                    await context.Response.WriteAsync(body);
                }
            });
            server.StartAsync().Wait();
            Url = server.Urls.First() + "/";
            this.platform = platform;
            PropertiesFile = NewFile();
            Phone = new Phone.Phone(platform, Url, PropertiesFile);
        }

        /// <summary>
        /// Runs the commands, returning all that they printed.
        /// </summary>
        public string Run(params string[] commands)
        {
            return string.Concat(commands.Select(Phone.Run));
        }

        /// <summary>
        /// Starts the app again on the same phone, as a person reopening it.
        /// </summary>
        public void Restart()
        {
            Phone.Dispose();
            Phone = new Phone.Phone(platform, Url, PropertiesFile);
        }

        public void StopServer()
        {
            server.StopAsync().Wait();
        }

        public void Dispose()
        {
            Phone.Dispose();
            StopServer();
            File.Delete(PropertiesFile);
        }

        /// <summary>
        /// A copy of the server's data file, changed as given.
        /// </summary>
        public static string Data(Action<JsonObject> change)
        {
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject();
            change(data);
            var file = NewFile();
            File.WriteAllText(file, data.ToJsonString());
            return file;
        }

        /// <summary>
        /// The path of a file that does not exist yet.
        /// </summary>
        public static string NewFile()
        {
            return Path.Combine(Path.GetTempPath(), "UnionBudget.Tests." + Guid.NewGuid() + ".json");
        }
    }
}
