/*
 * Tests of auto mode and auto pitch on the page, and of the designer and AudioMath maths behind
 * them. The page tests set auto mode and its pickers, then compare the array and the auto texts
 * with what DesignerScenarios.findMicConfig gives for the same request, which Design builds from
 * source 0 and the page's ratio and image angle. The direct tests use Request, a source at 30
 * degrees and 3 m with an image of 20 degrees wanted. They rebuild microphone and source geometry
 * to check that a found spacing or angle really yields the wanted time or level difference.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using MARRS.Host;
using Xamarin.Forms;
using Xunit;

namespace MARRS.Tests
{
    /// <summary>Auto mode designs the array for the selected source; auto pitch aims it.</summary>
    public class AutoTests
    {
        /// <summary>
        /// Design writes source 0's azimuth, distance and height, plus the page's ratio and image
        /// angle, into the array passed in, so the caller's object is changed.
        /// </summary>
        private static MicConfig Design(Phone phone, MicArrayParameters array)
        {
            var coords = phone.Coordinates();
            array.srcAngle = coords.GetAzimuth(0);
            array.srcDistance = coords.GetRadiusM(0);
            array.srcHeight = coords.GetZMCenter(0);
            array.xyAbRatio = phone.Get<double>("_xyAbRatio");
            array.imageAngle = phone.Get<double>("_maxPerceived");
            return DesignerScenarios.findMicConfig(array);
        }

        [Fact]
        public void AutoModeDesignsTheArrayForTheSelectedSource()
        {
            Phone phone = TestPhone.Start();
            // The array is captured before auto mode, so its patterns and other fields are those
            // of the manual setup.
            MicArrayParameters manual = phone.Array();
            phone.Tap(phone.Get<CustomSwitch>("_isAutoModeSwitch"));
            phone.Choose("_xyAbPicker", "0.50");
            phone.Choose("_maxPerceivedPicker", "20");

            MicConfig expected = Design(phone, manual);
            Assert.True(expected.angleFound);
            Assert.Equal(expected.spacing, phone.Array().micSpacing);
            Assert.Equal(expected.subtendedAngle, phone.Array().angleBtwMics);
            Assert.Equal(expected.spacing.ToString("0.00", CultureInfo.InvariantCulture), phone.Text("_micSpacingValueAuto"));
            Assert.Equal(expected.subtendedAngle.ToString("0.0", CultureInfo.InvariantCulture), phone.Text("_micRotationValueAuto"));
            Assert.Equal(new BackEnd(phone.Array()).GetSRA(), phone.Text("_SRAValue"));
            // The precision of 0 checks the perceived angle only to the whole degree, and either
            // side is accepted through Abs.
            Assert.Equal(20, Math.Abs(phone.BackEnd().GetPercievedAngle(0)), 0);

            // After this picker change, Design is rerun from the new coordinates and the array
            // must follow the new result.
            phone.Choose("_secondPicker", "-30");
            expected = Design(phone, manual);
            Assert.Equal(expected.spacing, phone.Array().micSpacing);
            Assert.Equal(20, Math.Abs(phone.BackEnd().GetPercievedAngle(0)), 0);
        }

        [Fact]
        public void NoAngleFoundLeavesTheArray()
        {
            Phone phone = TestPhone.Start();
            phone.Choose("_leftPatternPicker", "Omni");
            phone.Choose("_micSpacingPicker", "0.30");
            phone.Tap(phone.Get<CustomSwitch>("_isAutoModeSwitch"));
            phone.Choose("_xyAbPicker", "0.00");

            // An omni pair with a ratio of 0 has no level difference to steer by, so no angle is
            // found.
            Assert.False(Design(phone, phone.Array()).angleFound);
            Assert.Equal("N/A", phone.Text("_micSpacingValueAuto"));
            Assert.Equal("N/A", phone.Text("_micRotationValueAuto"));
            // When nothing is found, the manual spacing and angle stay in place.
            Assert.Equal(0.3, phone.Array().micSpacing);
            Assert.Equal(90, phone.Array().angleBtwMics);
        }

        [Fact]
        public void AutoPitchAimsAtTheSourceAndHidesTheRotationControls()
        {
            Phone phone = TestPhone.Start();
            phone.Choose("_thirdPicker", "3.0");
            phone.Tap(phone.Get<CustomSwitch>("_isAutoModeSwitch"));
            phone.Tap(phone.Get<CustomSwitch>("_isAutoPitchSwitch"));

            // The expected pitch is atan2(2, 4), a rise of 2 over 4, about 26.6 degrees, checked
            // to one decimal.
            double pitch = Math.Atan2(2, 4) * 180 / Math.PI;
            Assert.Equal(pitch, phone.Array().micRotationAngle, 1);
            Assert.Equal(pitch.ToString("0.0", CultureInfo.InvariantCulture), phone.Text("_micRotationValLabel"));
            Assert.True(phone.Get<CustomLabel>("_micRotationValLabel").IsVisible);
            Assert.False(phone.Get<Slider>("_micRotationSlider").IsVisible);

            // Turning auto pitch off brings the slider back.
            phone.Tap(phone.Get<CustomSwitch>("_isAutoPitchSwitch"));
            Assert.True(phone.Get<Slider>("_micRotationSlider").IsVisible);
            phone.Tap(phone.Get<CustomSwitch>("_isAutoPitchSwitch"));
            // With auto pitch on again, turning auto mode off must also restore the manual
            // controls and hide the pitch label.
            phone.Tap(phone.Get<CustomSwitch>("_isAutoModeSwitch"));
            Assert.True(phone.Get<Slider>("_micRotationSlider").IsVisible);
            Assert.True(phone.Get<CustomTriggerButton>("_micRotationInc").IsVisible);
            Assert.False(phone.Get<CustomLabel>("_micRotationValLabel").IsVisible);
        }

        private static MicArrayParameters Request(double ratio, double pattern = 0.5)
        {
            // Source at 30 degrees, 3 m away and 1 m high, at the microphones' height, with theta
            // 30 and a wanted image of 20 degrees.
            return new MicArrayParameters
            {
                srcAngle = 30, srcDistance = 3, srcHeight = 1, micHeight = 1, lsTheta = 30, imageAngle = 20,
                leftPolarPattern = pattern, rightPolarPattern = pattern, xyAbRatio = ratio
            };
        }

        [Fact]
        public void CentredSourceNeedsNoSpacingOrAngle()
        {
            MicArrayParameters request = Request(0.5);
            // A centred source needs no difference at all, so spacing and angle are both 0.
            request.srcAngle = 0;
            MicConfig config = DesignerScenarios.findMicConfig(request);

            Assert.Equal(0, config.spacing);
            Assert.Equal(0, config.subtendedAngle);
        }

        [Fact]
        public void RatioOneIsASpacedPairOfTheWantedTimeDifference()
        {
            MicConfig config = DesignerScenarios.findMicConfig(Request(1));

            Assert.Equal(0, config.subtendedAngle);
            // The source lies at x = -1.5 and z of about 2.598, 3 m away at 30 degrees to the
            // left, at height 1.
            var source = new Vector(-3 * Math.Sin(Math.PI / 6), 1, 3 * Math.Cos(Math.PI / 6));
            double difference = GeometricFunctions.distance(source, new Vector(-config.spacing / 2, 1, 0))
                - GeometricFunctions.distance(source, new Vector(config.spacing / 2, 1, 0));
            // Dividing the path difference by 0.34029 turns metres into milliseconds at 340.29
            // m/s; the result must equal the wanted ICTD to 3 decimals.
            Assert.Equal(AudioMath.findICTD(30, 20), Math.Abs(difference) / 0.34029, 3);
        }

        [Fact]
        public void RatioZeroIsACoincidentPairOfTheWantedLevelDifference()
        {
            MicConfig config = DesignerScenarios.findMicConfig(Request(0));

            Assert.True(config.angleFound);
            Assert.Equal(0, config.spacing);
            var source = new Source(new Vector(-3 * Math.Sin(Math.PI / 6), 1, 3 * Math.Cos(Math.PI / 6)));
            // Half the subtended angle in radians; each capsule faces that far to its side of the
            // z axis.
            double half = config.subtendedAngle / 2 * Math.PI / 180;
            var left = new Microphone(new Vector(0, 1, 0), new Vector(-Math.Sin(half), 0, Math.Cos(half)), 0.5);
            var right = new Microphone(new Vector(0, 1, 0), new Vector(Math.Sin(half), 0, Math.Cos(half)), 0.5);
            // The pair's level difference must match the wanted ICLD to 1 decimal.
            Assert.Equal(AudioMath.findICLD(30, 20), AudioMath.calcLevelDifference(source, left, right), 1);
        }

        [Fact]
        public void LevelDifferenceNeedsOnlyTheSizeOfTheAngle()
        {
            // Inside two thirds of theta, beyond it, and beyond theta; a large ICTD takes each cap.
            foreach (double angle in new[] { 10.0, 25, 40 })
            {
                Assert.Equal(AudioMath.findICLD_ICTD(30, angle, 0.4), AudioMath.findICLD_ICTD(30, -angle, 0.4), 9);
                Assert.Equal(AudioMath.findICLD_ICTD(30, angle, 2), AudioMath.findICLD_ICTD(30, -angle, 2), 9);
                // With no time difference, the combined function must give the plain ICLD.
                Assert.Equal(AudioMath.findICLD(30, -angle), AudioMath.findICLD_ICTD(30, -angle, 0), 9);
            }
        }

        [Fact]
        public async Task SpacingSearchEndsWhenNoSpacingReachesTheTime()
        {
            // A centred source gives no time difference at any spacing, so the search must stop by
            // itself within 30 seconds.
            var search = Task.Run(() => AudioMath.findMaxSpacing(new Source(0, 0, 3), 0, 0.5));

            Assert.Same(search, await Task.WhenAny(search, Task.Delay(TimeSpan.FromSeconds(30))));
            // The result near 50 is where the search ends when 0.5 ms is never reached.
            Assert.InRange(await search, 49.9, 50.1);
        }

        [Fact]
        public void OmniPairFindsNoAngle()
        {
            // Omni capsules give no level difference at any angle, so the designer reports none
            // found and leaves the angle at 0.
            MicConfig config = DesignerScenarios.findMicConfig(Request(0, AudioMath.POLAR_PATTERN_OMNI));

            Assert.False(config.angleFound);
            Assert.Equal(0, config.subtendedAngle);
        }
    }
}
