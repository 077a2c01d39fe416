// Stand-in for the native Xamarin.Forms platform (iOS or Android) that a host app starts: it gives
// Xamarin.Forms its platform services and system resources so that the grid runs without a device.
// Nothing is drawn; the main thread is the calling thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DevExpress.XamarinForms.Stubs {
    public class StubPlatformServices : IPlatformServices {
        /// <summary>
        /// Point sizes of the named font sizes as the platform's default text styles give them.
        /// </summary>
        static readonly Dictionary<NamedSize, double> iOSSizes = new Dictionary<NamedSize, double> {
            { NamedSize.Default, 17 }, { NamedSize.Micro, 12 }, { NamedSize.Small, 14 }, { NamedSize.Medium, 17 }, { NamedSize.Large, 22 },
            { NamedSize.Body, 17 }, { NamedSize.Header, 17 }, { NamedSize.Title, 28 }, { NamedSize.Subtitle, 22 }, { NamedSize.Caption, 12 }
        };
        static readonly Dictionary<NamedSize, double> androidSizes = new Dictionary<NamedSize, double> {
            { NamedSize.Default, 14 }, { NamedSize.Micro, 10 }, { NamedSize.Small, 14 }, { NamedSize.Medium, 17 }, { NamedSize.Large, 22 },
            { NamedSize.Body, 16 }, { NamedSize.Header, 96 }, { NamedSize.Title, 24 }, { NamedSize.Subtitle, 16 }, { NamedSize.Caption, 12 }
        };
        public string RuntimePlatform { get; set; } = Device.iOS;
        public bool IsInvokeRequired { get { return false; } }
        public OSAppTheme RequestedTheme { get { return OSAppTheme.Light; } }
        /// <summary>
        /// Runs the action at once on the calling thread, unlike the native platforms, which queue
        /// it on the UI thread.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) { action(); }
        public Ticker CreateTicker() { throw new NotSupportedException("The stand-in platform has no frame ticker."); }
        public Assembly[] GetAssemblies() { return AppDomain.CurrentDomain.GetAssemblies(); }
        public string GetHash(string input) { return GetMD5Hash(input); }
        public string GetMD5Hash(string input) {
            using(var md5 = MD5.Create()) {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", string.Empty);
            }
        }
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) {
            return (RuntimePlatform == Device.Android ? androidSizes : iOSSizes)[size];
        }
        public Color GetNamedColor(string name) { return Color.Default; }
        /// <summary>
        /// Always an empty size request, while the native platforms measure the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) { return new SizeRequest(); }
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) { throw new NotSupportedException("The stand-in platform has no network."); }
        public IIsolatedStorageFile GetUserStoreForApplication() { throw new NotSupportedException("The stand-in platform has no storage."); }
        public void OpenUriAction(Uri uri) { }
        public void QuitApplication() { }
        public void StartTimer(TimeSpan interval, Func<bool> callback) {
            // Callbacks run on thread-pool threads here, not on the main thread as on the native
            // platforms.
            new Timer(state => { if(!callback()) ((Timer)state).Dispose(); }).Change(interval, interval);
        }
    }

    public class StubSystemResourcesProvider : ISystemResourcesProvider {
        /// <summary>
        /// Gives an empty dictionary, while the native providers fill it with the platform's text
        /// styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() { return new ResourceDictionary(); }
    }

    public static class StubPlatform {
        public static StubPlatformServices Services { get; } = new StubPlatformServices();
        /// <summary>
        /// Installs the stand-in as the running platform with the given platform name and idiom.
        /// </summary>
        public static void Init(string runtimePlatform = Device.iOS, TargetIdiom idiom = TargetIdiom.Phone) {
            Services.RuntimePlatform = runtimePlatform;
            Device.PlatformServices = Services;
            Device.SetIdiom(idiom);
            DependencyService.Register<ISystemResourcesProvider, StubSystemResourcesProvider>();
        }
    }
}
