/*
 * Measures the main display at startup, publishes the results in static fields, and picks one of
 * four main page layouts. Width is taken as the longer side and height as the shorter, so the
 * outcome does not depend on orientation. A screen is big when its shorter side exceeds 720
 * density-independent units, and each size class has its own aspect-ratio threshold for choosing
 * the wide layout.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using SkiaSharp;
using Uniforms.Misc;

namespace MARRS
{
    public partial class App : Application
    {
        #region other stuff

        /// <summary>
        /// ScreenWidth and ScreenHeight hold raw pixels; the DP variants divide them by the display
        /// density.
        /// </summary>
        public static double ScreenWidth;
        public static double ScreenHeight;
        public static double ScreenWidthDP;
        public static double ScreenHeightDP;

        public static bool IsBigScreen;
        public static double AspectRatio;
        public static double Density;
        public static int StatusBarHeight;
        public static bool IsSmallResolution;

        public static double UsableWidth;
        public static double UsableHeight;

        public static SKTypeface Typeface;

        #endregion

        public App()
        {
            InitializeComponent();

            #region screen metrics calc

            var displayInfo = DeviceDisplay.MainDisplayInfo;

            double screenWidthBP = displayInfo.Width;
            double screenHeightBP = displayInfo.Height;
            // Swapping into longest and shortest sides makes relation at least 1.
            double width = Math.Max(screenWidthBP, screenHeightBP);
            double height = Math.Min(screenWidthBP, screenHeightBP);
            double density = displayInfo.Density;
            double relation = width / height;

            VersionTracking.Track();

            ScreenHeight = height;
            ScreenWidth = width;

            ScreenHeightDP = height / density;
            ScreenWidthDP = width / density;

            // Compares raw pixels against 700, not density-independent units.
            IsSmallResolution = height < 700;

            // Width is already the larger side, so both branches give the same value as relation.
            if (width > height)
            {
                AspectRatio = width / height;
            }
            else
            {
                AspectRatio = height / width;
            }
            // Example: 1600x2560 at density 2 gives a shorter side of 800, so the screen is big;
            // relation 1.6 exceeds 1.45 and selects the wide tablet page.
            IsBigScreen      = Math.Min(width / density, height / density) > 720;

            if (IsBigScreen)
            {
                if (relation > 1.45)
                {
                    MainPage = new MainPageTabletWide(width, height, density);
                }
                else
                {
                    MainPage = new MainPageTabletTall(width, height, density);
                }
            }
            else
            {
                // Example: 2340x1080 gives about 2.17 and selects the wide phone page, while
                // 1920x1080 gives about 1.78 and selects the tall one.
                if (relation > 1.8)
                {
                    MainPage = new MainPagePhoneWide(width, height, density);
                }
                else
                {
                    MainPage = new MainPagePhoneTall(width, height, density);
                }
            }

            #endregion
        }
        protected override void OnStart()
        {
        }
        protected override void OnSleep()
        {
        }
        protected override void OnResume()
        {
        }
    }
}
