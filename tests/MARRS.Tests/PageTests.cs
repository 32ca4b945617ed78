using System;
using System.Linq;
using System.Reflection;
using MARRS.Host;
using SkiaSharp.Views.Forms;
using Uniforms.Misc;
using Xamarin.Forms;
using Xunit;

namespace MARRS.Tests
{
    /// <summary>The page chosen for a display, the menu, the view switch and auto mode.</summary>
    public class PageTests
    {
        [Theory]
        [InlineData(TestPhone.PhoneWide, typeof(MainPagePhoneWide))]
        [InlineData(TestPhone.PhoneTall, typeof(MainPagePhoneTall))]
        [InlineData(TestPhone.TabletWide, typeof(MainPageTabletWide))]
        [InlineData(TestPhone.TabletTall, typeof(MainPageTabletTall))]
        public void EachDisplayOpensItsPageInSourceView(string display, System.Type page)
        {
            Phone phone = TestPhone.Start(display);

            Assert.IsType(page, phone.Page);
            Assert.True(phone.Get<bool>("_isSourceView"));
            string[] texts = phone.Texts().Select(t => t.Text).ToArray();
            Assert.Contains("Source n.", texts);
            Assert.Contains("Spacing", texts);
            // The text "4.0 m" must be visible on the start page.
            Assert.Contains("4.0 m", texts);
            // The snapshot is null until the view has a size, so this proves the canvas was laid
            // out and painted.
            Assert.NotNull(phone.Get<SKCanvasView>("canvasView").Snapshot);
        }

        [Fact]
        public void MenuOpensClosesAndShowsAbout()
        {
            Phone phone = TestPhone.Start();
            var menu = phone.Get<FlyoutMenu>("_flyoutMenu");
            Assert.False(menu.IsVisible);

            phone.Tap(phone.Get<HamburgerButton>("_hamburgerButton"));
            Assert.True(menu.IsVisible);
            Assert.True(phone.Get<CloseButton>("_closeButton").IsVisible);

            // Tapping the overlay outside the menu closes it.
            phone.Tap(phone.Get<BoxView>("_overlay"));
            Assert.False(menu.IsVisible);

            phone.Tap(phone.Get<HamburgerButton>("_hamburgerButton"));
            // Taps the centre of the label's laid-out bounds, as a finger would.
            phone.Tap(phone.Texts().First(t => t.Text == "ABOUT MARRS").Bounds.Center.X, phone.Texts().First(t => t.Text == "ABOUT MARRS").Bounds.Center.Y);
            Assert.False(menu.IsVisible);
            Assert.Contains(phone.Dialogs, d => d.StartsWith("MARRS:") && d.Contains("Version 1.0.0"));
            // The menu's text takes the page's size.
            Assert.Equal(phone.Get<double>("_baseFontSize"), MenuLabel(menu, "_about").FontSize);
        }

        /// <summary>
        /// Reads a private field by name, so renaming that field breaks these tests.
        /// </summary>
        private static Label MenuLabel(FlyoutMenu menu, string name) =>
            (Label)typeof(FlyoutMenu).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);

        [Fact]
        public void TapsWithNoSubscriberDoNothing()
        {
            // The returned phone is not used. The call only comes before any control is built.
            TestPhone.Start();
            var menu = new FlyoutMenu();
            // No handler is attached, so the test passes as long as no tap throws.
            foreach (string name in new[] { "_sourceView", "_graphView", "_about" })
            {
                Label label = MenuLabel(menu, name);
                ((TapGestureRecognizer)label.GestureRecognizers[0]).SendTapped(label);
            }

            var button = new HamburgerButton();
            var canvas = (View)button.Content;
            ((TapGestureRecognizer)canvas.GestureRecognizers[0]).SendTapped(canvas);
        }

        [Fact]
        public void TabletWideGraphBarFitsItsTexts()
        {
            Phone phone = TestPhone.Start(TestPhone.TabletWide);
            double fontSize = phone.Get<double>("_baseFontSize");

            foreach (string name in new[] { "_graphViewLabel", "_micDistanceLabel" })
            {
                Label label = phone.Get<Label>(name);
                // A width of 1000 keeps the text on one line, so this is the label's unwrapped
                // width.
                Assert.True(label.Width >= TextUtils.GetTextSize(label.Text, 1000, fontSize).Width, name + " is clipped");
            }
            var graph = phone.Get<CustomPicker>("_graphViewPicker");
            // The picker needs 20 more than its widest item text.
            Assert.True(graph.Width >= TextUtils.GetTextSize("Loc. Curve", 1000, fontSize).Width + 20, "the graph picker is clipped");
        }

        [Fact]
        public void GraphViewAndBack()
        {
            Phone phone = TestPhone.Start();
            OpenFromMenu(phone, "GRAPH VIEW");

            Assert.False(phone.Get<bool>("_isSourceView"));
            Assert.True(phone.Get<SKCanvasView>("graphView").IsVisible);
            Assert.False(phone.Get<SKCanvasView>("canvasView").IsVisible);
            Assert.Contains(phone.Texts(), t => t.Text == "Speaker base \u2221");
            Assert.DoesNotContain(phone.Texts(), t => t.Text == "Source n.");

            OpenFromMenu(phone, "SOURCE VIEW");
            Assert.True(phone.Get<bool>("_isSourceView"));
            Assert.False(phone.Get<SKCanvasView>("graphView").IsVisible);
            Assert.Contains(phone.Texts(), t => t.Text == "Base \u2221");
            Assert.Contains(phone.Texts(), t => t.Text == "Position");
        }

        [Fact]
        public void AutoModeRelaysThePanelsAndBack()
        {
            Phone phone = TestPhone.Start();
            phone.Tap(phone.Get<CustomSwitch>("_isAutoModeSwitch"));

            Assert.True(phone.Get<bool>("_isAuto"));
            string[] texts = phone.Texts().Select(t => t.Text).ToArray();
            Assert.Contains("XY/AB", texts);
            Assert.Contains("Max perceived position", texts);
            Assert.Contains("Recording angle", texts);
            Assert.DoesNotContain("Position", texts);

            phone.Tap(phone.Get<CustomSwitch>("_isAutoModeSwitch"));
            texts = phone.Texts().Select(t => t.Text).ToArray();
            Assert.False(phone.Get<bool>("_isAuto"));
            Assert.Contains("Spacing", texts);
            Assert.Contains("Position", texts);
            Assert.DoesNotContain("XY/AB", texts);
        }

        [Fact]
        public void GraphViewSwitchesAutoModeOff()
        {
            Phone phone = TestPhone.Start(TestPhone.TabletTall);
            phone.Tap(phone.Get<CustomSwitch>("_isAutoModeSwitch"));
            OpenFromMenu(phone, "GRAPH VIEW");

            Assert.False(phone.Get<bool>("_isAuto"));
            Assert.False(phone.Get<CustomSwitch>("_isAutoModeSwitch").IsToggled);
            Assert.Contains(phone.Texts(), t => t.Text == "Spacing");
        }

        [Fact]
        public void MainPageShowsTheValuesItIsGiven()
        {
            TestPhone.Start();
            // Built directly from a pixel size, density and idiom, outside the phone.
            var page = new MainPage(1080, 2340, 2.75, TargetIdiom.Phone);
            string[] texts = ((StackLayout)page.Content).Children.OfType<Label>().Select(l => l.Text).ToArray();

            Assert.Contains("Width: 1080", texts);
            Assert.Contains("DP: 2.75", texts);
            Assert.Contains("Device: Phone", texts);
            // The flag is printed in lowercase.
            Assert.Contains("Is Big Screen: false", texts);
        }

        public static void OpenFromMenu(Phone phone, string item)
        {
            // The menu is opened first so that the item's text is laid out and found among the
            // visible texts.
            phone.Tap(phone.Get<HamburgerButton>("_hamburgerButton"));
            var bounds = phone.Texts().First(t => t.Text == item).Bounds;
            phone.Tap(bounds.Center.X, bounds.Center.Y);
        }
    }
}
