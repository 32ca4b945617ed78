using System.Linq;
using MARRS.Host;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xunit;

namespace MARRS.Tests
{
    /// <summary>The graph bar drives BackEnd's graph, and the graph view redraws.</summary>
    public class GraphTests
    {
        /// <summary>
        /// Samples graph indices 0 to 179. Index 90 is the front.
        /// </summary>
        private static double[] Curve(BackEnd backEnd) => Enumerable.Range(0, 180).Select(backEnd.GetPercievedAngleGraph).ToArray();

        private static byte[] Pixels(Phone phone)
        {
            using (SKData data = phone.Get<SKCanvasView>("graphView").Snapshot.Encode(SKEncodedImageFormat.Png, 100))
                return data.ToArray();
        }

        [Fact]
        public void SourceDistanceChangesTheCurve()
        {
            Phone phone = TestPhone.Start();
            PageTests.OpenFromMenu(phone, "GRAPH VIEW");
            phone.Choose("_micSpacingPicker", "0.50");
            // The pixels are taken after the spacing change, so only the distance change can alter
            // them.
            byte[] before = Pixels(phone);
            phone.Choose("_micDistancePicker", "0.5");

            var expected = new BackEnd(phone.Array());
            expected.UpdateGraphDistance(0.5);
            Assert.Equal(Curve(expected), Curve(phone.BackEnd()));
            Assert.NotEqual(before, Pixels(phone));
        }

        [Fact]
        public void HeightsChangeTheCurve()
        {
            Phone phone = TestPhone.Start();
            PageTests.OpenFromMenu(phone, "GRAPH VIEW");
            phone.Choose("_srcHeightPicker", "2.5");
            phone.Choose("_micHeightPicker", "0.5");

            Assert.Equal(0.5, phone.Array().micHeight);
            var expected = new BackEnd(phone.Array());
            expected.UpdateGraphSrcHeight(2.5);
            expected.UpdateGraphHeight(0.5);
            // The height setters come first and UpdateGraph last, matching the order in which the
            // page is expected to apply them.
            expected.UpdateGraph();
            Assert.Equal(Curve(expected), Curve(phone.BackEnd()));
            // The curve must also differ from the default heights, or the heights had no effect.
            Assert.NotEqual(Curve(new BackEnd(phone.Array())), Curve(phone.BackEnd()));
        }

        [Fact]
        public void GraphPickerChangesTheDrawnCurve()
        {
            Phone phone = TestPhone.Start();
            PageTests.OpenFromMenu(phone, "GRAPH VIEW");
            byte[] curve = Pixels(phone);
            phone.Choose("_graphViewPicker", "ICLD");

            // The ICLD graph is type 2.
            Assert.Equal(2, phone.Get<int>("_graphType"));
            Assert.NotEqual(curve, Pixels(phone));
        }

        [Fact]
        public void TabletGraphFollowsTheSourceView()
        {
            // The tablet-tall page shows the graph beside the source view.
            Phone phone = TestPhone.Start(TestPhone.TabletTall);
            Assert.True(phone.Get<SKCanvasView>("graphView").IsVisible);
            byte[] before = Pixels(phone);
            phone.Choose("_angleBetweenMicPicker", "120");

            Assert.Equal(Curve(new BackEnd(phone.Array())), Curve(phone.BackEnd()));
            Assert.NotEqual(before, Pixels(phone));
        }

        [Fact]
        public void RecordingAngleIsWhereTheImageReachesTheSpeaker()
        {
            var parameters = new MicArrayParameters { micSpacing = 0.17, angleBtwMics = 110, micHeight = 1, leftPolarPattern = 0.5, rightPolarPattern = 0.5, lsTheta = 30 };
            var backEnd = new BackEnd(parameters);
            double[] curve = Curve(backEnd);
            // This finds the first angle off the front, index 90 - angle, where the image reaches
            // theta (30). The recording angle is twice that: a reach of 55 gives "110 °".
            int reach = Enumerable.Range(0, 91).First(angle => System.Math.Abs(curve[90 - angle]) >= 30);
            Assert.Equal((2 * reach) + " °", backEnd.GetSRA());

            // Coincident omnis give no difference at all: the image never leaves the centre.
            parameters.micSpacing = 0;
            // A pattern of 1 is omni.
            parameters.leftPolarPattern = 1;
            parameters.rightPolarPattern = 1;
            backEnd.updateMicParameters(parameters);
            Assert.Equal("N/A", backEnd.GetSRA());
        }

        [Fact]
        public void GraphValuesAreClamped()
        {
            // A wide spaced pair for the time difference, crossed figure-8s (a null at 45 degrees)
            // for the level difference.
            var spaced = new BackEnd(new MicArrayParameters { micSpacing = 5, micHeight = 1, leftPolarPattern = 1, rightPolarPattern = 1, lsTheta = 30 });
            var crossed = new BackEnd(new MicArrayParameters { angleBtwMics = 90, micHeight = 1, lsTheta = 30 });

            // The graphs are clamped to 2 ms for time and 20 dB for level, and never go below 0.
            Assert.Equal(2, Enumerable.Range(0, 180).Max(spaced.GetICTDGraph));
            Assert.Equal(20, Enumerable.Range(0, 180).Max(crossed.GetICLDGraph));
            Assert.True(Enumerable.Range(0, 180).All(i => spaced.GetICTDGraph(i) >= 0 && crossed.GetICLDGraph(i) >= 0));
        }
    }
}
