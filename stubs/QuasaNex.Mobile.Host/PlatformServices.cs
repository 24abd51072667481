// Part of the host stand-in (see Program.cs): what the Android platform gives Xamarin.Forms.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace QuasaNex.Mobile.Host
{
    public class PlatformServices : IPlatformServices
    {
        private static readonly HttpClient _client = new HttpClient();
        private readonly MainThread _mainThread;

        public PlatformServices(MainThread mainThread)
        {
            _mainThread = mainThread;
        }

        public bool IsInvokeRequired => !_mainThread.IsCurrent;

        /// <summary>
        /// The theme is always Light in this stub, whatever the machine's setting, while on Android
        /// Xamarin.Forms reports the system's dark or light mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => _mainThread.Post(_ => action(), null);

        public Ticker CreateTicker() => new HostTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => _client.GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// This stub throws NotSupportedException, unlike the Android platform services, which
        /// return the app's isolated storage, so anything that stores data through it fails here.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine($"[browser] opened {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _mainThread.Post(__ =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }, null), null, interval, interval);
        }

        public void QuitApplication() => Environment.Exit(0);

        /// <summary>
        /// Every native view measures as a 100 by 40 box.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 40));

        /// <summary>
        /// Xamarin.Forms keeps one ticker for the process, so it signals on the main thread of
        /// whichever phone runs now. It ticks on a thread of its own, so a busy thread pool cannot
        /// hold an animation back.
        /// </summary>
        private class HostTicker : Ticker
        {
            private readonly ManualResetEventSlim _enabled = new ManualResetEventSlim();

            public HostTicker()
            {
                new Thread(() =>
                {
                    while (true)
                    {
                        _enabled.Wait();
                        Thread.Sleep(16);
                        Device.BeginInvokeOnMainThread(() => SendSignals());
                    }
                }) { IsBackground = true, Name = "ticker" }.Start();
            }

            protected override void EnableTimer() => _enabled.Set();

            protected override void DisableTimer() => _enabled.Reset();
        }
    }

    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
