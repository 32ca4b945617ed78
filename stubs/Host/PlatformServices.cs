// Stand-in for the Xamarin.Forms Android platform: the services a renderer would install, headless.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Uniforms.Misc;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MARRS.Host
{
    public class HostPlatformServices : IPlatformServices
    {
        private readonly Queue<Action> _mainThread = new Queue<Action>();
        private readonly List<Func<bool>> _timers = new List<Func<bool>>();

        public bool IsInvokeRequired => false;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        /// <summary>
        /// Actions wait in this queue until RunPending is called, unlike Xamarin.Forms on Android,
        /// which posts them to the UI looper to run on their own.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => _mainThread.Enqueue(action);

        /// <summary>
        /// The interval is ignored and a callback runs only inside RunPending, where Android runs
        /// it again after each interval.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) => _timers.Add(callback);

        /// <summary>
        /// Runs what was posted to the main thread, then lets every timer fire once, as if its
        /// time had come.
        /// </summary>
        public void RunPending()
        {
            for (int round = 0; round < 100 && _mainThread.Count > 0; round++)
                _mainThread.Dequeue()();
            var timers = new List<Func<bool>>(_timers);
            _timers.Clear();
            foreach (Func<bool> timer in timers)
                if (timer())
                    _timers.Add(timer);
            while (_mainThread.Count > 0)
                _mainThread.Dequeue()();
        }

        public Ticker CreateTicker() => new HostTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                    hash.Append(b.ToString("x2"));
                return hash.ToString();
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, unlike the Android platform, which looks up its
        /// system colours for known names.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Named font sizes as on Android.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Caption: return 12;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                default: return 14;
            }
        }

        /// <summary>
        /// Labels are measured with SkiaSharp; other views ask for nothing and take their cell.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            if (view is Label label)
            {
                double width = double.IsInfinity(widthConstraint) ? 100000 : widthConstraint;
                double fontSize = label.FontSize > 0 ? label.FontSize : 14;
                return new SizeRequest(TextUtils.GetTextSize(label.Text ?? "", width, fontSize));
            }
            return new SizeRequest(Size.Zero);
        }

        /// <summary>
        /// This always throws, where the Android platform fetches the stream over HTTP.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("No network here.");

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage here.");

        public void OpenUriAction(Uri uri) { }

        public void QuitApplication() { }

        private class HostTicker : Ticker
        {
            protected override void EnableTimer() { }

            protected override void DisableTimer() { }
        }
    }

    public class HostDeviceInfo : DeviceInfo
    {
        private readonly double _width, _height, _density;

        public HostDeviceInfo(double width, double height, double density)
        {
            _width = width;
            _height = height;
            _density = density;
        }

        public override Size PixelScreenSize => new Size(_width, _height);

        public override Size ScaledScreenSize => new Size(_width / _density, _height / _density);

        public override double ScalingFactor => _density;
    }

    public class HostSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
