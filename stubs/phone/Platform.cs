// Part of the stand-in for the phone: what Xamarin.Forms' Android platform gives the app
// (platform services, screen metrics, system resources and the store of Application.Properties).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace UnionBudget.Phone
{
    public class PlatformServices : IPlatformServices
    {
        private readonly MainThread mainThread;
        private readonly Action<string> log;

        public PlatformServices(MainThread mainThread, string runtimePlatform, Action<string> log)
        {
            this.mainThread = mainThread;
            RuntimePlatform = runtimePlatform;
            this.log = log;
        }

        public bool IsInvokeRequired => !mainThread.IsCurrent;

        public string RuntimePlatform { get; }

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            mainThread.Post(action);
        }

        /// <summary>
        /// No screen of the app animates, so the phone has no animation ticker.
        /// </summary>
        public Ticker CreateTicker()
        {
            throw new NotSupportedException("The phone stand-in does not animate.");
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Body: case NamedSize.Subtitle: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 14;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new HttpClient();
            return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new AppStorage(Path.Combine(Path.GetTempPath(), "UnionBudget.Phone"));
        }

        public void OpenUriAction(Uri uri)
        {
            log("open: " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => mainThread.Post(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        public void QuitApplication()
        {
            log("quit");
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(0, 0));
        }
    }

    /// <summary>
    /// The app's own storage (Xamarin.Forms keeps its image cache there), in a folder.
    /// </summary>
    public class AppStorage : IIsolatedStorageFile
    {
        private readonly string root;

        public AppStorage(string root)
        {
            this.root = root;
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Path.Combine(root, path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Path.Combine(root, path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Path.Combine(root, path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(root, path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, path)));
            return Task.FromResult<Stream>(new FileStream(Path.Combine(root, path), mode, access, share));
        }
    }

    /// <summary>
    /// The screen of a common 1080x1920 phone.
    /// </summary>
    public class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(392.7, 698.2);
        public override double ScalingFactor => 2.75;
    }

    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Keeps Application.Properties in a JSON file, so they last from one start to the next.
    /// Reads and writes at once, without the main thread.
    /// </summary>
    public class PropertiesFile : IDeserializer
    {
        private readonly string path;

        public PropertiesFile(string path)
        {
            this.path = path;
        }

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(path))
            {
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)))
                {
                    properties[pair.Key] = pair.Value;
                }
            }
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var values = new Dictionary<string, string>();
            foreach (var pair in properties)
            {
                values[pair.Key] = pair.Value?.ToString();
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
            return Task.CompletedTask;
        }
    }
}
