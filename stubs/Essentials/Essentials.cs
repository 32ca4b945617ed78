// Stand-in for Xamarin.Essentials (the device): the display is read from the setting
// MARRS_DISPLAY = WIDTHxHEIGHT@DENSITY (default 2340x1080@2.75), the version is the MARRS
// assembly's own, and the platform reports Android.
using System;
using System.Globalization;
using System.Linq;

namespace Xamarin.Essentials
{
    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                // The display comes from the MARRS_DISPLAY variable, not from the device's screen,
                // and the returned info has no orientation or rotation, which Xamarin.Essentials
                // reports.
                string setting = Environment.GetEnvironmentVariable("MARRS_DISPLAY");
                if (string.IsNullOrWhiteSpace(setting))
                    setting = "2340x1080@2.75";
                string[] parts = setting.Split('x', '@');
                if (parts.Length != 3)
                    throw new FormatException("MARRS_DISPLAY must look like 2340x1080@2.75, not " + setting);
                double[] values = parts.Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                return new DisplayInfo(values[0], values[1], values[2]);
            }
        }
    }

    public static class VersionTracking
    {
        static string _currentVersion;

        public static void Track()
        {
            var app = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "MARRS");
            _currentVersion = app?.GetName().Version?.ToString(3);
        }

        public static string CurrentVersion => _currentVersion;
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Always Android here, whatever machine runs it, while Xamarin.Essentials reports the
        /// platform actually running.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string _name;

        DevicePlatform(string name) => _name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => _name == other._name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }
}
