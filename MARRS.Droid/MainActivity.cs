/*
 * Android launcher activity that starts Xamarin.Essentials, Xamarin.Forms and the Uniforms
 * helpers, then loads the shared App. Before that it stores the screen size in pixels and dp, the
 * aspect ratio, a big-screen flag and a SkiaSharp typeface in static App properties, so they are
 * set before App is constructed. Immersive full-screen flags are set in OnCreate and set again on
 * start, resume, restart and focus change, so full-screen mode comes back whenever the activity
 * returns or regains focus.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MARRS;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MARRS.Droid {

	/// <summary>
	/// Handling orientation and screen-size changes here means rotation does not recreate the
	/// activity, so OnCreate and the screen values it computes do not run again on rotation.
	/// </summary>
	[Activity(Label = "MARRS", Icon = "@drawable/marrs_icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Unspecified)]
	public class MainActivity : FormsAppCompatActivity {

		protected override void OnCreate(Bundle savedInstanceState) {
			// Both layouts are assigned before base.OnCreate so the base class picks them up.
			TabLayoutResource = Resource.Layout.Tabbar;
			ToolbarResource = Resource.Layout.Toolbar;

			base.OnCreate(savedInstanceState);

			Xamarin.Essentials.Platform.Init(this, savedInstanceState);
			Xamarin.Forms.Forms.Init(this, savedInstanceState);

			Uniforms.Misc.Droid.ScreenUtils.Init();
			Uniforms.Misc.Droid.ImageUtils.Init();
			Uniforms.Misc.Droid.TextUtils.Init();
			// ORing onto the current flags keeps any already set and adds the full-screen,
			// stable-layout, hidden-navigation and sticky-immersive ones.
			StatusBarVisibility x = Window.DecorView.SystemUiVisibility;
			x|=(StatusBarVisibility)SystemUiFlags.LayoutFullscreen;
			x|=(StatusBarVisibility)SystemUiFlags.LayoutStable;
			x|=(StatusBarVisibility)SystemUiFlags.Fullscreen;
			x|=(StatusBarVisibility)SystemUiFlags.HideNavigation;
			x|=(StatusBarVisibility)SystemUiFlags.ImmersiveSticky;
			Window.DecorView.SystemUiVisibility = x;	

			int width = Resources.DisplayMetrics.WidthPixels;
			int height = Resources.DisplayMetrics.HeightPixels;
			float dens = Resources.DisplayMetrics.Density;
			App.ScreenHeight = height;
			App.ScreenWidth = width;
			App.ScreenHeightDP = height / dens;
			App.ScreenWidthDP = width / dens;
			// Long side over short side, so the ratio is at least 1 in either orientation;
			// 1080x2340 gives 2.1667.
			if (width > height) {
				App.AspectRatio = (double)width / height;
			}
			else {
				App.AspectRatio = (double)height / width;
			}
			// Example: 1080 px at density 2.625 is about 411 dp, below 720, so IsBigScreen is
			// false.
			float smallestSideDP = Math.Min(width / dens, height / dens);
			if (smallestSideDP > 720) {
				App.IsBigScreen = true;
			}
            else {
				App.IsBigScreen = false;
            }
			// The font asset is copied into a seekable in-memory stream and rewound to position 0
			// before SkiaSharp reads it.
			using (var stream = Assets.Open("Segoe_UI_Symbol.ttf")) {
				var memStream = new System.IO.MemoryStream();
				stream.CopyTo(memStream);
				memStream.Flush();
				memStream.Position = 0;
				App.Typeface = SkiaSharp.SKTypeface.FromStream(memStream);
			}

			// Runs last so App sees every static value set above.
			LoadApplication(new App());
		}

		/// <summary>
		/// Passes permission results to Xamarin.Essentials so its pending permission requests can
		/// finish.
		/// </summary>
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) {
			Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		/// <summary>
		/// Same immersive flags as in OnCreate, applied again when the activity becomes visible.
		/// </summary>
		protected override void OnStart() {
			base.OnStart();
			StatusBarVisibility x = Window.DecorView.SystemUiVisibility;
			x|=(StatusBarVisibility)SystemUiFlags.LayoutFullscreen;
			x|=(StatusBarVisibility)SystemUiFlags.LayoutStable;
			x|=(StatusBarVisibility)SystemUiFlags.Fullscreen;
			x|=(StatusBarVisibility)SystemUiFlags.HideNavigation;
			x|=(StatusBarVisibility)SystemUiFlags.ImmersiveSticky;
			Window.DecorView.SystemUiVisibility = x;
		}

		protected override void OnResume() {
			base.OnResume();
			StatusBarVisibility x = Window.DecorView.SystemUiVisibility;
			x|=(StatusBarVisibility)SystemUiFlags.LayoutFullscreen;
			x|=(StatusBarVisibility)SystemUiFlags.LayoutStable;
			x|=(StatusBarVisibility)SystemUiFlags.Fullscreen;
			x|=(StatusBarVisibility)SystemUiFlags.HideNavigation;
			x|=(StatusBarVisibility)SystemUiFlags.ImmersiveSticky;
			Window.DecorView.SystemUiVisibility = x;
		}

		protected override void OnRestart() {
			base.OnRestart();
			StatusBarVisibility x = Window.DecorView.SystemUiVisibility;
			x|=(StatusBarVisibility)SystemUiFlags.LayoutFullscreen;
			x|=(StatusBarVisibility)SystemUiFlags.LayoutStable;
			x|=(StatusBarVisibility)SystemUiFlags.Fullscreen;
			x|=(StatusBarVisibility)SystemUiFlags.HideNavigation;
			x|=(StatusBarVisibility)SystemUiFlags.ImmersiveSticky;
			Window.DecorView.SystemUiVisibility = x;
		}

		/// <summary>
		/// Applies the flags again on each focus change, whether focus was gained or lost.
		/// </summary>
		public override void OnWindowFocusChanged(bool hasFocus) {
			base.OnWindowFocusChanged(hasFocus);
			StatusBarVisibility x = Window.DecorView.SystemUiVisibility;
			x|=(StatusBarVisibility)SystemUiFlags.LayoutFullscreen;
			x|=(StatusBarVisibility)SystemUiFlags.LayoutStable;
			x|=(StatusBarVisibility)SystemUiFlags.Fullscreen;
			x|=(StatusBarVisibility)SystemUiFlags.HideNavigation;
			x|=(StatusBarVisibility)SystemUiFlags.ImmersiveSticky;
			Window.DecorView.SystemUiVisibility = x;
		}

	}
}
