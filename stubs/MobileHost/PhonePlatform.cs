// Stand-in for the phone's platform: the Xamarin.Forms platform services that a device gives,
// with one main thread that runs a queue, the system resources and the soft keyboard.
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using BrinoNex.Mobile.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BrinoNex.MobileHost
{
    /// <summary>
    /// The main thread: runs the queued actions one by one; awaits on it come back to it, as on a
    /// phone.
    /// </summary>
    public sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;

        public MainThread()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public DateTime LastActivity { get; private set; } = DateTime.UtcNow;

        public bool IsIdle => queue.Count == 0 && !busy;

        public event Action<Exception> Error;

        volatile bool busy;

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                busy = true;
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Error?.Invoke(e);
                }
                busy = false;
                LastActivity = DateTime.UtcNow;
            }
        }

        public void Enqueue(Action action) => queue.Add(action);

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Runs func on the main thread and gives its result.
        /// </summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
            {
                return func();
            }
            var result = new TaskCompletionSource<T>();
            queue.Add(() =>
            {
                try { result.SetResult(func()); }
                catch (Exception e) { result.SetException(e); }
            });
            return result.Task.GetAwaiter().GetResult();
        }
    }

    sealed class PlatformServices : IPlatformServices
    {
        readonly MainThread main;

        public PlatformServices(MainThread main)
        {
            this.main = main;
        }

        public bool IsInvokeRequired => !main.IsCurrent;

        /// <summary>
        /// The theme is fixed at light here, while Xamarin.Forms on an Android device reports the
        /// light or dark mode the system is set to.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => main.Enqueue(action);

        public Ticker CreateTicker() => new PhoneTicker(main);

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
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Throws here, whereas on a device this gives the app's own isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the phone stand-in");

        /// <summary>
        /// Only prints the address to the console, whereas on a device the address is handed to the
        /// system to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("(open " + uri + ")");

        public void QuitApplication()
        {
        }

        /// <summary>
        /// Every view measures 100 by 30 whatever the constraints, whereas on a device the native
        /// view is measured against them.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 30));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => main.Enqueue(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }
    }

    /// <summary>
    /// The animation clock: signals every 16 ms on the main thread while enabled.
    /// </summary>
    sealed class PhoneTicker : Ticker
    {
        readonly MainThread main;
        Timer timer;

        public PhoneTicker(MainThread main)
        {
            this.main = main;
        }

        protected override void EnableTimer()
        {
            var start = Environment.TickCount64;
            timer = new Timer(_ => main.Enqueue(() => SendSignals(Environment.TickCount64 - start)), null, 0, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// The soft keyboard: there is none to show here.
    /// </summary>
    sealed class KeyboardHelper : IKeyboardHelper
    {
        public void ShowKeyboard()
        {
        }

        public void HideKeyboard()
        {
        }
    }
}
