/*
 * Builds the app's fixed colors and, for each of Constants.MAX_SOURCE_NUM sources, four shades of
 * one generated hue. The static constructor draws each hue through genColor, which leaves its
 * result in the shared fields r, g, b. The loop reads those fields right after the call, so
 * genColor must run before the four reads.
 */
using System;

namespace MARRS
{
    /// <summary>
    /// Temporary storage for app color pallet
    /// </summary>
    public static class AppColors
    {
        public static Xamarin.Forms.Color[] sourcesSelected = new Xamarin.Forms.Color[Constants.MAX_SOURCE_NUM];
        public static Xamarin.Forms.Color[] sourcesStrokeSelected = new Xamarin.Forms.Color[Constants.MAX_SOURCE_NUM];
        public static Xamarin.Forms.Color[] sourcesUnselected = new Xamarin.Forms.Color[Constants.MAX_SOURCE_NUM];
        public static Xamarin.Forms.Color[] sourcesStrokeUnselected = new Xamarin.Forms.Color[Constants.MAX_SOURCE_NUM];
        public static Xamarin.Forms.Color baseColor = Xamarin.Forms.Color.FromRgb(62, 65, 66);
        public static Xamarin.Forms.Color accentLight = Xamarin.Forms.Color.FromRgb(255, 255, 255);
        public static Xamarin.Forms.Color accentText = Xamarin.Forms.Color.FromRgb(193, 193, 193);
        public static Xamarin.Forms.Color accentBlue = Xamarin.Forms.Color.FromRgb(56, 144, 212);
        public static Xamarin.Forms.Color accentRed = Xamarin.Forms.Color.FromRgb(168, 46, 30);
        public static Xamarin.Forms.Color accentDark = Xamarin.Forms.Color.FromRgb(55, 68, 81);
        public static Xamarin.Forms.Color gridDark = Xamarin.Forms.Color.FromRgb(72, 75, 76);
        public static Xamarin.Forms.Color gridDarkAccent = Xamarin.Forms.Color.FromRgb(87, 85, 91);

        /// <summary>
        /// baseColor2 holds the same value as baseColor, and darkColor3 the same as accentText,
        /// written in hex.
        /// </summary>
        public static Xamarin.Forms.Color baseColor2 = Xamarin.Forms.Color.FromHex("#3E4142");    // 62	65	66
        public static Xamarin.Forms.Color darkColor3 = Xamarin.Forms.Color.FromHex("#C1C1C1");    // 193	193	193
        public static Xamarin.Forms.Color darkColor2 = Xamarin.Forms.Color.FromHex("#353738");


        private static int r, g, b;
        /// <summary>
        /// The fixed seed makes the generated source palette repeat identically on every launch, so
        /// changing it changes every source color.
        /// </summary>
        private static Random random = new Random(4578);
        static AppColors()
        {
            for (int i = 0; i < Constants.MAX_SOURCE_NUM; i++)
            {
                genColor(Xamarin.Forms.Color.FromRgb(91, 192, 255));
                // The four shades share the hue and saturation of one mixed color and differ only
                // in luminosity: strokes are darker than fills, and selected is lighter than
                // unselected.
                sourcesStrokeUnselected[i] = Xamarin.Forms.Color.FromRgb(r, g, b).WithLuminosity(0.35);
                sourcesUnselected[i] = Xamarin.Forms.Color.FromRgb(r, g, b).WithLuminosity(0.45);
                sourcesStrokeSelected[i] = Xamarin.Forms.Color.FromRgb(r, g, b).WithLuminosity(0.7);
                sourcesSelected[i] = Xamarin.Forms.Color.FromRgb(r, g, b).WithLuminosity(0.75);
            }
        }

        /// <summary>
        /// Averages a random RGB color with the mixer, pulling every hue toward it while each
        /// channel stays in 0..255. For example, random red 100 with mixer red 91 gives (100 + 91)
        /// / 2 = 95 after truncation.
        /// </summary>
        private static void genColor(Xamarin.Forms.Color mixer)
        {
            r = random.Next(256);
            g = random.Next(256);
            b = random.Next(256);

            // mixer.R is a double in 0..1, so it is brought to the 0..255 scale of r first.
            r = (int)((r + mixer.R * 255) / 2);
            g = (int)((g + mixer.G * 255) / 2);
            b = (int)((b + mixer.B * 255) / 2);
        }
    }
}
