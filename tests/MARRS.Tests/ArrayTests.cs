using System.Globalization;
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
            var coords = phone.Coordinates();
            int source = phone.Get<int>("_selectedSource");
            var expected = new BackEnd(phone.Array());
            expected.updateSrcPosition(source, coords.GetRadiusM(source), coords.GetAzimuth(source), coords.GetZMCenter(source));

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

            Assert.InRange(phone.Array().micSpacing, 0.45, 0.55);
            Assert.Equal(phone.Array().micSpacing.ToString("0.00", CultureInfo.InvariantCulture), phone.Picked("_micSpacingPicker"));
            Assert.NotEqual(before, phone.Text("_ictdValue"));
            AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void AnglePlusButtonStepsAllThreeControls()
        {
            Phone phone = TestPhone.Start();
            phone.Tap(phone.Get<CustomTriggerButton>("_angleBetweenMicInc"));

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

            Assert.Equal(45, phone.Array().lsTheta);
            Assert.NotEqual(before, phone.Text("_positionValue"));
            AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void LargeSetupWidensSpacingAndRoom()
        {
            Phone phone = TestPhone.Start();
            var spacing = phone.Get<CustomPicker>("_micSpacingPicker");
            Assert.Equal("0.99", spacing.Items[spacing.Count() - 1]);

            phone.Tap(phone.Get<CustomSwitch>("_isLargeSetupSwitch"));

            Assert.Equal("9.9", spacing.Items[spacing.Count() - 1]);
            Assert.Equal(9.9, phone.Get<Slider>("_micSpacingSlider").Maximum);
            Assert.Equal(2 * Constants.MAX_ROOM_SIZE, phone.Get<double>("_roomSize"));
            Assert.Equal(4, phone.Coordinates().GetRadiusM(0), 6);
            phone.Choose("_micSpacingPicker", "5.0");
            Assert.Equal(5, phone.Array().micSpacing);
        }

        [Fact]
        public void PatternNamesReturnTheirConstants()
        {
            Assert.Equal(AudioMath.POLAR_PATTERN_OMNI, DesignerScenarios.userPolarPatternChoice("Omni"));
            Assert.Equal(AudioMath.POLAR_PATTERN_SUB_CARDIOID, DesignerScenarios.userPolarPatternChoice("Sub Cardioid"));
            Assert.Equal(AudioMath.POLAR_PATTERN_CARDIOID, DesignerScenarios.userPolarPatternChoice("Cardioid"));
            Assert.Equal(AudioMath.POLAR_PATTERN_SUPER_CARDIOID, DesignerScenarios.userPolarPatternChoice("Super Cardioid"));
            Assert.Equal(AudioMath.POLAR_PATTERN_HYPER_CARDIOID, DesignerScenarios.userPolarPatternChoice("Hyper Cardioid"));
            Assert.Equal(AudioMath.POLAR_PATTERN_FIGURE_8, DesignerScenarios.userPolarPatternChoice("Figure 8"));
        }

        [Fact]
        public void ImageAngleForThetaThirty()
        {
            // Linear region: 0.025 ms a degree; the source side gives the sign when ICLD is 0.
            Assert.Equal(10, AudioMath.calcImageAngle(20, 0.25, 0, 30), 9);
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
            Assert.Equal(15, AudioMath.calcImageAngle(20, 0.35, 0, 45), 9);
            Assert.Equal((1 + 0.7) * 90 / 4.2, AudioMath.calcImageAngle(20, 1, 0, 45), 9);
            Assert.Equal(-45, AudioMath.calcImageAngle(20, 0, 60, 45), 9);
        }
    }
}
