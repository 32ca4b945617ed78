using System;
using System.Reflection;
using MARRS.Host;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;

namespace MARRS.Tests
{
    /// <summary>The sources: their count, selection, pickers, the view switch and dragging.</summary>
    public class SourceTests
    {
        /// <summary>A source's place on the canvas view, in its units.</summary>
        private static Point OnCanvas(Phone phone, int index)
        {
            var canvas = phone.Get<SKCanvasView>("canvasView");
            double side = Math.Min(canvas.Width, canvas.Height) / 1000;
            var coords = phone.Coordinates();
            return index < 0
                ? new Point(coords.GetLastXPixCenter() * side, coords.GetLastYPixCenter() * side)
                : new Point(coords.GetXPixCenter(index) * side, coords.GetYPixCenter(index) * side);
        }

        [Fact]
        public void SourceCountShowsThatManySources()
        {
            Phone phone = TestPhone.Start();
            phone.Choose("_srcNumPicker", "5");

            Assert.Equal(5, phone.Get<int>("_sourceCount"));
            Assert.Equal(5, phone.Get<CustomPicker>("_srcPicker").Count());
            var coords = phone.Coordinates();
            var expected = new BackEnd(phone.Array());
            expected.updateSrcPosition(4, coords.GetRadiusM(4), coords.GetAzimuth(4), coords.GetZMCenter(4));
            Assert.Equal(expected.GetPercievedAngle(4), phone.BackEnd().GetPercievedAngle(4));
            Assert.NotEqual(0, phone.BackEnd().GetPercievedAngle(4));
        }

        [Fact]
        public void SelectingASourceShowsItsValues()
        {
            Phone phone = TestPhone.Start();
            phone.Choose("_srcPicker", "2");

            Assert.Equal(1, phone.Get<int>("_selectedSource"));
            Assert.Equal("12", phone.Picked("_secondPicker"));
            ArrayTests.AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void PickersMoveTheSelectedSource()
        {
            Phone phone = TestPhone.Start();
            phone.Choose("_secondPicker", "-40");
            Assert.Equal(-40, phone.Coordinates().GetAzimuth(0), 6);
            ArrayTests.AssertPanelShowsBackEnd(phone);

            phone.Choose("_firstPicker", "3.0");
            Assert.Equal(3, phone.Coordinates().GetRadiusM(0), 6);
            Assert.Equal(-40, phone.Coordinates().GetAzimuth(0), 6);
            ArrayTests.AssertPanelShowsBackEnd(phone);

            string position = phone.Text("_positionValue");
            phone.Choose("_thirdPicker", "3.0");
            Assert.Equal(3, phone.Coordinates().GetZMCenter(0), 6);
            Assert.NotEqual(position, phone.Text("_positionValue"));
            ArrayTests.AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void DraggingASourceMovesItAndThePickersFollow()
        {
            Phone phone = TestPhone.Start();
            var canvas = phone.Get<SKCanvasView>("canvasView");
            Point from = OnCanvas(phone, 0);
            Point listener = OnCanvas(phone, -1);
            phone.Drag(canvas, from, new Point(listener.X + 100, listener.Y - 100));

            Assert.Equal(45, phone.Coordinates().GetAzimuth(0), 0);
            Assert.Equal(Math.Round(phone.Coordinates().GetAzimuth(0)).ToString(), phone.Picked("_secondPicker"));
            Assert.Equal(phone.Coordinates().GetRadiusM(0).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture), phone.Picked("_firstPicker"));
            ArrayTests.AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void PressingASourceSelectsIt()
        {
            Phone phone = TestPhone.Start();
            Point second = OnCanvas(phone, 1);
            phone.Drag(phone.Get<SKCanvasView>("canvasView"), second, second);

            Assert.Equal(1, phone.Get<int>("_selectedSource"));
            Assert.Equal("2", phone.Picked("_srcPicker"));
        }

        [Fact]
        public void DraggingTheArrayMovesTheListener()
        {
            Phone phone = TestPhone.Start();
            Point listener = OnCanvas(phone, -1);
            double before = phone.Coordinates().GetAzimuth(2);
            phone.Drag(phone.Get<SKCanvasView>("canvasView"), listener, new Point(listener.X + 30, listener.Y));

            Assert.True(phone.Coordinates().GetAzimuth(2) < before - 1);
            ArrayTests.AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void SideViewDragChangesHeight()
        {
            Phone phone = TestPhone.Start();
            phone.Choose("_topSidePicker", "Side");
            Assert.True(phone.Get<bool>("_isSideView"));

            var canvas = phone.Get<SKCanvasView>("canvasView");
            double perMetre = Math.Min(canvas.Width, canvas.Height) / Constants.MAX_ROOM_SIZE;
            double front = 4 * Math.Cos(12 * Math.PI / 180);
            var source = new Point(canvas.Width / 2 + front * perMetre, (Constants.MAX_ROOM_SIZE - 1) * perMetre);
            phone.Drag(canvas, source, new Point(source.X, source.Y - 2 * perMetre));

            Assert.Equal(3, phone.Coordinates().GetZMCenter(0), 1);
            Assert.Equal(-12, phone.Coordinates().GetAzimuth(0), 6);
            Assert.Equal("3.0", phone.Picked("_thirdPicker"));
            ArrayTests.AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void PolarPlacementIsClampedToTheRoom()
        {
            var coords = new ObjectCoordinates(2);
            coords.SetObjectSizes(50, 0.5, 50, 0.5);
            coords.SetLastXYPixelCenter(500, 500, 10, 1000);

            coords.SetPolarCoor(0, 20, 0, 0, 10, 1000);
            Assert.Equal(4.75, coords.GetRadiusM(0), 9);
            coords.SetPolarCoor(0, 20, 90, 0, 10, 1000);
            Assert.Equal(4.75, coords.GetRadiusM(0), 9);
            coords.SetPolarCoor(0, 2, 200, 0, 10, 1000);
            Assert.Equal(180, coords.GetAzimuth(0));
            Assert.Equal(2, coords.GetRadiusM(0), 9);
        }

        [Fact]
        public void RoomLimitBehindTheArrayIsAPositiveRadius()
        {
            var data = new AppData();

            Assert.True(data.GetMaxRadiusPX(135) > 0);
            Assert.Equal(data.GetMaxRadiusM(135), data.PixelToMeter(data.GetMaxRadiusPX(135)), 9);
        }

        [Fact]
        public void MovingTheListenerKeepsSourcesWhereTheyStand()
        {
            var coords = new ObjectCoordinates(2);
            coords.SetObjectSizes(50, 0.5, 50, 0.5);
            coords.SetLastXYPixelCenter(500, 500, 10, 1000);
            coords.SetPolarCoor(0, 4, 0, 0, 10, 1000);

            coords.SetLastXYPixelCenter(600, 500, 10, 1000);

            Assert.Equal(500, coords.GetXPixCenter(0), 6);
            Assert.Equal(Math.Sqrt(17), coords.GetRadiusM(0), 9);
            Assert.Equal(-Math.Atan(0.25) * 180 / Math.PI, coords.GetAzimuth(0), 9);

            coords.UpdateRoomSize(20, 10, 1000);
            Assert.Equal(Math.Sqrt(17), coords.GetRadiusM(0), 9);
            Assert.Equal(500 - Math.Sqrt(17) * 50 * Math.Sin(Math.Atan(0.25)), coords.GetXPixCenter(0), 6);
        }

        [Fact]
        public void SourceColoursArePulledHalfwayTowardsTheMixer()
        {
            MethodInfo genColor = typeof(AppColors).GetMethod("genColor", BindingFlags.Static | BindingFlags.NonPublic);
            Func<string, int> channel = name => (int)typeof(AppColors).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            for (int i = 0; i < 20; i++)
            {
                genColor.Invoke(null, new object[] { Color.White });
                Assert.All(new[] { "r", "g", "b" }, name => Assert.InRange(channel(name), 127, 255));
                genColor.Invoke(null, new object[] { Color.Black });
                Assert.All(new[] { "r", "g", "b" }, name => Assert.InRange(channel(name), 0, 127));
            }
        }
    }
}
