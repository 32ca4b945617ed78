/*
 * Records the device's screen measurements and idiom as strings in static properties, then builds
 * the page's XAML-defined UI. The constructor converts the width, height and density passed to it,
 * maps the idiom to a label, and copies screen values held on App before calling
 * InitializeComponent.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace MARRS
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// These are static, so every MainPage shares one set, and each new page overwrites what
        /// the previous one stored.
        /// </summary>
        public static String WidthUnit { get; set; }
        public static String HeightUnit { get; set; }
        public static String DPUnit { get; set; }
        public static String Device { get; set; }
        public static String WidthApp { get; set; }
        public static String HeightApp { get; set; }
        public static String AspectRatio { get; set; }
        public static String IsBig { get; set; }
        public MainPage(double width, double height, double dp, TargetIdiom idiom)
        {
            // ToString uses the current culture, so 411.5 may be stored as "411,5".
            WidthUnit = width.ToString();
            HeightUnit = height.ToString();
            DPUnit = dp.ToString();
            // An idiom not listed leaves Device at its earlier value, which is null on the first
            // construction.
            switch (idiom)
            {
                case TargetIdiom.Unsupported:
                    Device = "Usuported";
                    break;
                case TargetIdiom.Phone:
                    Device = "Phone";
                    break;
                case TargetIdiom.Tablet:
                    Device = "Tablet";
                    break;
                case TargetIdiom.Desktop:
                    Device = "Desktop";
                    break;
                case TargetIdiom.TV:
                    Device = "TV";
                    break;
                case TargetIdiom.Watch:
                    Device = "Watch";
                    break;
            }
            WidthApp = App.ScreenWidth.ToString();
            HeightApp = App.ScreenHeight.ToString();
            AspectRatio = App.AspectRatio.ToString();
            IsBig = App.IsBigScreen ? "true" : "false";
            // Called last, so the properties already hold this page's values when the UI is built.
            InitializeComponent ();
        }
    }
}
