/*
 * Drives the app through a Phone from TestPhone.Start: the tests change array controls, then check
 * the array's fields, the sibling controls and the panel texts. AssertPanelShowsBackEnd is the
 * shared check: it builds a fresh BackEnd from the array and the selected source's coordinates, so
 * a page that skipped an update shows up as a mismatch. The later tests call the maths directly
 * with worked numbers: BackEnd updates against a fresh instance, the Z rotations, angle round
 * trips, Line normals and AudioMath.calcImageAngle.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using MARRS.Host;
using Xamarin.Forms;
using Xunit;

namespace MARRS.Tests
{
    /// <summary>
    /// The array rows change the array, and the perceived panel shows what BackEnd computes for the
    /// selected source.
    /// </summary>
    public class ArrayTests
    {
        /// <summary>The selected source's Position, ICTD and ICLD as a fresh BackEnd gives them.</summary>
        public static void AssertPanelShowsBackEnd(Phone phone)
        {
            // The expected values come from the same coordinates the page holds, so only the
            // computation and its formatting are under test.
            var coords = phone.Coordinates();
            int source = phone.Get<int>("_selectedSource");
            var expected = new BackEnd(phone.Array());
            expected.updateSrcPosition(source, coords.GetRadiusM(source), coords.GetAzimuth(source), coords.GetZMCenter(source));

            // Each text must match the exact format, "0.0" or "0.00" in the invariant culture,
            // because the check compares strings rather than numbers.
            Assert.Equal(expected.GetPercievedAngle(source).ToString("0.0", CultureInfo.InvariantCulture), phone.Text("_positionValue"));
            Assert.Equal(expected.GetICTD(source).ToString("0.00", CultureInfo.InvariantCulture), phone.Text("_ictdValue"));
            Assert.Equal(expected.GetICLD(source).ToString("0.0", CultureInfo.InvariantCulture), phone.Text("_icldValue"));
        }

        [Fact]
        public void SpacingSliderMovesTheArrayAndThePanel()
        {
            Phone phone = TestPhone.Start();
            string before = phone.Text("_ictdValue");

            phone.Slide("_micSpacingSlider", 0.5);

            // A range is checked rather than 0.5 itself, so the spacing may land on a nearby step.
            Assert.InRange(phone.Array().micSpacing, 0.45, 0.55);
            // The picker must show the same spacing in two decimals, so slider and picker stay in
            // step.
            Assert.Equal(phone.Array().micSpacing.ToString("0.00", CultureInfo.InvariantCulture), phone.Picked("_micSpacingPicker"));
            Assert.NotEqual(before, phone.Text("_ictdValue"));
            AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void AnglePlusButtonStepsAllThreeControls()
        {
            Phone phone = TestPhone.Start();
            phone.Tap(phone.Get<CustomTriggerButton>("_angleBetweenMicInc"));

            // The expected 91 means the array starts at 90 and one press adds 1; slider and picker
            // must show the same value.
            Assert.Equal(91, phone.Array().angleBtwMics);
            Assert.Equal(91, phone.Get<Slider>("_angleBetweenMicSlider").Value);
            Assert.Equal("91", phone.Picked("_angleBetweenMicPicker"));
            AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void PitchPickerTiltsTheArray()
        {
            Phone phone = TestPhone.Start();
            phone.Choose("_micRotationPicker", "40");

            Assert.Equal(40, phone.Array().micRotationAngle);
            Assert.Equal(40, phone.Get<Slider>("_micRotationSlider").Value);
            AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void PatternPickerSetsBothCapsules()
        {
            Phone phone = TestPhone.Start();
            string before = phone.Text("_icldValue");
            phone.Choose("_leftPatternPicker", "Figure 8");

            Assert.Equal(AudioMath.POLAR_PATTERN_FIGURE_8, phone.Array().leftPolarPattern);
            Assert.Equal(AudioMath.POLAR_PATTERN_FIGURE_8, phone.Array().rightPolarPattern);
            Assert.NotEqual(before, phone.Text("_icldValue"));
            AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void SpeakerBaseSetsTheta()
        {
            Phone phone = TestPhone.Start();
            string before = phone.Text("_positionValue");
            phone.Choose("_lsAnglePicker", "90");

            // The picker holds the full angle between the speakers and lsTheta takes half of it:
            // choosing 90 gives 45.
            Assert.Equal(45, phone.Array().lsTheta);
            Assert.NotEqual(before, phone.Text("_positionValue"));
            AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void LargeSetupWidensSpacingAndRoom()
        {
            Phone phone = TestPhone.Start();
            var spacing = phone.Get<CustomPicker>("_micSpacingPicker");
            // Before the switch, the last spacing item is 0.99.
            Assert.Equal("0.99", spacing.Items[spacing.Count() - 1]);

            phone.Tap(phone.Get<CustomSwitch>("_isLargeSetupSwitch"));

            // After the switch, the picker's last item, the slider maximum and the room size all
            // grow, and source 0 reads 4 m from the centre.
            Assert.Equal("9.9", spacing.Items[spacing.Count() - 1]);
            Assert.Equal(9.9, phone.Get<Slider>("_micSpacingSlider").Maximum);
            Assert.Equal(2 * Constants.MAX_ROOM_SIZE, phone.Get<double>("_roomSize"));
            Assert.Equal(4, phone.Coordinates().GetRadiusM(0), 6);
            // A spacing of 5.0, beyond the small range, must now reach the array.
            phone.Choose("_micSpacingPicker", "5.0");
            Assert.Equal(5, phone.Array().micSpacing);
        }

        [Fact]
        public async Task PatternNamesReturnTheirConstants()
        {
            // Each display name must map to its own constant.
            Assert.Equal(AudioMath.POLAR_PATTERN_OMNI, DesignerScenarios.userPolarPatternChoice("Omni"));
            Assert.Equal(AudioMath.POLAR_PATTERN_SUB_CARDIOID, DesignerScenarios.userPolarPatternChoice("Sub Cardioid"));
            Assert.Equal(AudioMath.POLAR_PATTERN_CARDIOID, DesignerScenarios.userPolarPatternChoice("Cardioid"));
            Assert.Equal(AudioMath.POLAR_PATTERN_SUPER_CARDIOID, DesignerScenarios.userPolarPatternChoice("Super Cardioid"));
            Assert.Equal(AudioMath.POLAR_PATTERN_HYPER_CARDIOID, DesignerScenarios.userPolarPatternChoice("Hyper Cardioid"));
            Assert.Equal(AudioMath.POLAR_PATTERN_FIGURE_8, DesignerScenarios.userPolarPatternChoice("Figure 8"));
            // An unknown name falls to omni instead of looping for ever.
            var unknown = Task.Run(() => DesignerScenarios.userPolarPatternChoice("omni"));
            // WhenAny returns the first task to finish, so Same fails if the 10-second delay ends
            // first.
            Assert.Same(unknown, await Task.WhenAny(unknown, Task.Delay(TimeSpan.FromSeconds(10))));
            Assert.Equal(AudioMath.POLAR_PATTERN_OMNI, await unknown);
        }

        [Fact]
        public void ArrayChangesReachEveryComputedSource()
        {
            // One array object is shared by both back ends, and the updates below mutate it in
            // place.
            var array = new MicArrayParameters { micSpacing = 0.3, micHeight = 1, angleBtwMics = 90, leftPolarPattern = 0.5, rightPolarPattern = 0.5, lsTheta = 30 };
            var backEnd = new BackEnd(array);
            // Source 0 sits 3 m away at -30 degrees and 1 m high in both the updated and the fresh
            // back end.
            backEnd.updateSrcPosition(0, 3, -30, 1);
            Action assertAsFresh = () =>
            {
                var fresh = new BackEnd(array);
                fresh.updateSrcPosition(0, 3, -30, 1);
                Assert.Equal(fresh.GetICTD(0), backEnd.GetICTD(0), 9);
                Assert.Equal(fresh.GetICLD(0), backEnd.GetICLD(0), 9);
                Assert.Equal(fresh.GetPercievedAngle(0), backEnd.GetPercievedAngle(0), 9);
            };

            // Spacing and angle change together, and updateMicParameters must carry both to the
            // source already computed.
            array.micSpacing = 0.6;
            array.angleBtwMics = 120;
            backEnd.updateMicParameters(array);
            assertAsFresh();

            // Height goes through its own update call and must give the same results as a rebuild.
            array.micHeight = 2;
            backEnd.updateMicHeight(2);
            assertAsFresh();
        }

        [Fact]
        public void ZRotationsTurnVectorsAlike()
        {
            double angle = GeometricFunctions.degToRad(30);
            double[] expected = GeometricFunctions.rotateZ(1, 2, 3, angle);
            // A rotation about Z keeps the length: sqrt(1 + 4 + 9) is sqrt(14).
            Assert.Equal(Math.Sqrt(14), new Vector(expected[0], expected[1], expected[2]).Length(), 9);

            var inPlace = new Vector(1, 2, 3);
            GeometricFunctions.rotateZ(inPlace, angle);
            // The in-place, the new-vector and the matrix forms must agree with the array form to
            // 9 decimals.
            foreach (Vector turned in new[] { inPlace, GeometricFunctions.rotateZnew(new Vector(1, 2, 3), angle),
                new GeometricFunctions.zRotationMatrix(angle).applyToVector(new Vector(1, 2, 3)) })
            {
                for (int i = 0; i < 3; i++)
                    Assert.Equal(expected[i], turned.data[i], 9);
            }
        }

        [Fact]
        public void VectorToAnglesGivesItsResults()
        {
            // Turning angles into a vector and back must return 0.5 and 0.25.
            GeometricFunctions.VectorToAngles(GeometricFunctions.anglesToVector(0.5, 0.25), out double azimuth, out double elevation);

            Assert.Equal(0.5, azimuth, 9);
            Assert.Equal(0.25, elevation, 9);
        }

        [Fact]
        public void LinesKeepAUnitNormalOfTheirOwn()
        {
            // The direction (0, 3, 4) has length 5 and becomes the unit (0, 0.6, 0.8); the end is
            // the start plus 10 times it, giving (1, 6, 8).
            var line = new Line(new Vector(1, 0, 0), new Vector(0, 3, 4), 10);
            Assert.Equal(new[] { 1.0, 6, 8 }, line.getEnd().data);
            Assert.Equal(new[] { 0, 0.6, 0.8 }, line.getNormal().data);

            var normal = new Vector(0, 0, 2);
            // A normal of length 2 is scaled to (0, 0, 1), which moves the end to (1, 0, 10) but
            // leaves the vector passed in at (0, 0, 2).
            line.setNormal(normal);
            Assert.Equal(new[] { 1.0, 0, 10 }, line.getEnd().data);
            Assert.Equal(new[] { 0.0, 0, 1 }, line.getNormal().data);
            Assert.Equal(new[] { 0.0, 0, 2 }, normal.data);
            // Changing the vector passed in afterwards must not reach the line, so the line must
            // hold a copy of its own.
            normal.SetZ(-2);
            Assert.Equal(new[] { 0.0, 0, 1 }, line.getNormal().data);
        }

        [Fact]
        public void ImageAngleForThetaThirty()
        {
            // Linear region: 0.025 ms a degree; the source side gives the sign when ICLD is 0.
            Assert.Equal(10, AudioMath.calcImageAngle(20, 0.25, 0, 30), 9);
            // Negating the source side negates the result.
            Assert.Equal(-10, AudioMath.calcImageAngle(-20, 0.25, 0, 30), 9);
            // Outside it: 0.05 ms a degree from 0.5 ms.
            Assert.Equal(22, AudioMath.calcImageAngle(20, 0.6, 0, 30), 9);
            // A positive ICLD puts the image left, a negative one right.
            Assert.Equal(-10, AudioMath.calcImageAngle(20, 0, 4.25, 30), 9);
            Assert.Equal(10, AudioMath.calcImageAngle(-20, 0, -4.25, 30), 9);
            // Clamped to the speaker.
            Assert.Equal(-30, AudioMath.calcImageAngle(20, 2, 10, 30), 9);
        }

        [Fact]
        public void ImageAngleForThetaFortyFive()
        {
            // With theta 45, 0.35 ms gives 15 degrees.
            Assert.Equal(15, AudioMath.calcImageAngle(20, 0.35, 0, 45), 9);
            // The expected value is written as the expression: about 36.43 degrees for 1 ms.
            Assert.Equal((1 + 0.7) * 90 / 4.2, AudioMath.calcImageAngle(20, 1, 0, 45), 9);
            // A 60 dB level difference is held at -45.
            Assert.Equal(-45, AudioMath.calcImageAngle(20, 0, 60, 45), 9);
        }
    }
}
