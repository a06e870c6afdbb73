// Stand-in for Xamarin.Forms' Android platform: the platform services Xamarin.Forms needs, one main
// thread with a work queue (BeginInvokeOnMainThread, a SynchronizationContext so awaits come back
// to it, StartTimer), and the application's start. There is no renderer: the screen is text (Screen.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObneVan.Host
{
    public sealed class HostPlatform : IPlatformServices
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread mainThread;
        int busy;
        /// <summary>HTTP requests sent and not yet answered (System.Net.Http's diagnostic events).</summary>
        int requests;
        /// <summary>The app's async void methods (event handlers, OnAppearing...) begun on the main thread and not yet ended.</summary>
        int operations;

        public static HostPlatform Current { get; private set; }

        HostPlatform()
        {
            mainThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            mainThread.Start();
        }

        /// <summary>Starts the platform once: Xamarin.Forms' services and the main thread.</summary>
        public static HostPlatform Start()
        {
            if (Current != null) return Current;
            Current = new HostPlatform();
            Device.PlatformServices = Current;
            Device.Info = new ScreenInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.Request") Interlocked.Increment(ref Current.requests);
                        else if (e.Key == "System.Net.Http.Response") Interlocked.Decrement(ref Current.requests);
                    }), name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
            }));
            // The phone has a documents folder, where the app keeps the files it downloads.
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
            // The phone trusts the certificate whose SHA-256 hash OBNEVAN_MAIL_CERT names (the stand-in mail server's) as if
            // it were installed on it; mail is sent with SmtpClient, which asks this callback.
#pragma warning disable SYSLIB0014
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                errors == System.Net.Security.SslPolicyErrors.None
                || certificate?.GetCertHashString(HashAlgorithmName.SHA256) == Environment.GetEnvironmentVariable("OBNEVAN_MAIL_CERT");
#pragma warning restore SYSLIB0014
            return Current;
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext(this));
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception e) { Console.WriteLine("[error] " + e); }
                finally { Interlocked.Decrement(ref busy); }
            }
        }

        sealed class MainContext : SynchronizationContext
        {
            readonly HostPlatform platform;
            public MainContext(HostPlatform platform) { this.platform = platform; }
            public override void Post(SendOrPostCallback d, object state) => platform.BeginInvokeOnMainThread(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => platform.Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
            public override void OperationStarted() => Interlocked.Increment(ref platform.operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref platform.operations);
        }

        public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

        public void BeginInvokeOnMainThread(Action action)
        {
            Interlocked.Increment(ref busy);
            queue.Add(action);
        }

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            if (!IsInvokeRequired) { action(); return; }
            var done = new TaskCompletionSource<bool>();
            BeginInvokeOnMainThread(() =>
            {
                try { action(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            done.Task.GetAwaiter().GetResult();
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) { this.next = next; }
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        /// <summary>Waits until, for a while, the main thread has had nothing to do, no server call has been on its way and
        /// no handler of the app has been running (the app has settled). A handler that waits for the user's answer
        /// (<paramref name="userToAnswer"/>) has settled.</summary>
        public void Settle(int quietMilliseconds = 150, int timeoutMilliseconds = 20000, Func<bool> userToAnswer = null)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < deadline)
            {
                if (Volatile.Read(ref busy) > 0 || Volatile.Read(ref requests) > 0
                    || (Volatile.Read(ref operations) > 0 && userToAnswer?.Invoke() != true)) quietSince = DateTime.UtcNow;
                else if ((DateTime.UtcNow - quietSince).TotalMilliseconds >= quietMilliseconds) return;
                Thread.Sleep(20);
            }
        }

        /// <summary>Starts the application as the head does: it becomes current, then OnStart.</summary>
        public void LoadApplication(Func<Application> create)
        {
            Invoke(() =>
            {
                var app = create();
                Application.Current = app;
                // A new main page replaces the whole screen on the phone, the modal pages above it too.
                app.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName != nameof(Application.MainPage)) return;
                    for (int n = app.MainPage?.Navigation.ModalStack.Count ?? 0; n > 0; n--)
                        app.MainPage.Navigation.PopModalAsync(false);
                };
                typeof(Application).GetMethod("SendStart", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(app, null);
            });
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Run(async () =>
            {
                bool again = true;
                while (again)
                {
                    await Task.Delay(interval);
                    var done = new TaskCompletionSource<bool>();
                    BeginInvokeOnMainThread(() => done.SetResult(callback()));
                    again = await done.Task;
                }
            });
        }

        public Ticker CreateTicker() => new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 18;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }
        public Color GetNamedColor(string name) => Color.Default;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }
        public IIsolatedStorageFile GetUserStoreForApplication() => new Store();

        /// <summary>The app's own storage (Xamarin.Forms keeps its picture cache there): a folder under the temporary files.</summary>
        sealed class Store : IIsolatedStorageFile
        {
            static readonly string root = Path.Combine(Path.GetTempPath(), "obnevan-store");
            static string Full(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
        public void OpenUriAction(Uri uri) => Console.WriteLine("[browser] " + uri);
        public string RuntimePlatform => Device.Android;
        public void QuitApplication() => Console.WriteLine("[quit]");
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        sealed class HostTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer() => timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        /// <summary>A phone screen of 400 x 800.</summary>
        sealed class ScreenInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 2160);
            public override Size ScaledScreenSize => new Size(400, 800);
            public override double ScalingFactor => 2.7;
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
