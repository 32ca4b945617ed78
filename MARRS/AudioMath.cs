/*
 * Acoustic formulas for a two-microphone array. They give the first-order polar gain of each mic
 * and the propagation delay at a fixed speed of sound. From these come the time difference (ms)
 * and level difference (dB) between the two mics, and a piecewise-linear mapping from those
 * differences to the angle of the phantom image between two loudspeakers at ±theta. findICTD,
 * findICLD and findICLD_ICTD run that mapping backwards, using the same two-thirds-of-theta
 * breakpoint as calcImageAngle. The two spacing searches move a pair of points apart along x until
 * their path difference to a source reaches a target delay.
 */
using System;
namespace MARRS
{
    public static class AudioMath
    {
        /// <summary>
        /// Speed of sound in m/s. At this value 1 ms of delay equals 0.34029 m of path, the
        /// constant findMaxSpacing divides by.
        /// </summary>
        public static double M_SPEED_OF_SOUND = 340.29d;
        /// <summary>
        /// Seconds per meter, so each delay below is a distance times this factor instead of a
        /// division.
        /// </summary>
        public static double M_1_SPEED_OF_SOUND = 1 / M_SPEED_OF_SOUND;

        /// <summary>
        /// Pattern constants are the omnidirectional share p in the gain p + (1 − p)·cos θ. 1 gives
        /// equal gain in every direction, 0 a figure-8, and 0.5 a cardioid whose gain is 0 at the
        /// rear.
        /// </summary>
        public static double POLAR_PATTERN_OMNI = 1.0d;
        public static double POLAR_PATTERN_SUB_CARDIOID = 3.0d / 4.0d;
        public static double POLAR_PATTERN_CARDIOID = 1.0d / 2.0d;
        public static double POLAR_PATTERN_SUPER_CARDIOID = 0.333333d;
        public static double POLAR_PATTERN_HYPER_CARDIOID = 0.166666d;
        public static double POLAR_PATTERN_FIGURE_8 = 0.0d;

        /// <summary>
        /// Gain of the mic toward the source. The dot product of the mic orientation with the
        /// mic-to-source normal is the cosine of the off-axis angle when both are unit vectors.
        /// Example: a cardioid aimed 90° away gives 0.5 + 0.5·0 = 0.5, and aimed directly away it
        /// gives 0. A value below zero means inverted polarity.
        /// </summary>
        public static double polarMagnitude(Source source, Microphone mic)
        {
            Line micToSource = new Line(mic.getPosition(), source.getPosition());
            return mic.getPattern() + (1 - mic.getPattern()) * GeometricFunctions.dotProduct(mic.getOrientation(), micToSource.getNormal());
        }

        /// <summary>
        /// Same gain formula, taking already computed direction vectors and the pattern value
        /// directly.
        /// </summary>
        public static double polarMagnitude(Vector rayNormal, Vector micNormal, double polarPattern)
        {
            return polarPattern + (1 - polarPattern) * GeometricFunctions.dotProduct(micNormal, rayNormal);
        }

        /// <summary>
        /// Delay in seconds; 3.4029 m gives 0.01 s.
        /// </summary>
        public static double timeDelay(Source source, Microphone mic)
        {
            return GeometricFunctions.distance(source.getPosition(), mic.getPosition()) * M_1_SPEED_OF_SOUND;
        }

        public static double timeDelay(Vector start, Vector end)
        {
            return GeometricFunctions.distance(start, end) * M_1_SPEED_OF_SOUND;
        }

        /// <summary>
        /// Delay in milliseconds, the unit every time difference here and in BackEnd uses; 3.4029 m
        /// gives 10 ms.
        /// </summary>
        public static double timeDelayMillis (Source source, Microphone mic)
        {
            return GeometricFunctions.distance(source.getPosition(), mic.getPosition()) * M_1_SPEED_OF_SOUND * 1000;
        }

        public static double timeDelayMillis (Vector start, Vector end)
        {
            return GeometricFunctions.distance(start, end) * M_1_SPEED_OF_SOUND * 1000;
        }

        /// <summary>
        /// Left delay minus right delay in ms. It is positive when the source is nearer the right
        /// mic, negative when nearer the left, and zero on the perpendicular bisector of the pair.
        /// </summary>
        public static double calcTimeDifference(Source source, Microphone left, Microphone right)
        {
            double timeDelayLeft = AudioMath.timeDelayMillis(source.getPosition(), left.getPosition());
            double timeDelayRight = AudioMath.timeDelayMillis(source.getPosition(), right.getPosition());
            return timeDelayLeft - timeDelayRight;
        }

        /// <summary>
        /// Left-over-right level in dB from the ratio of polar gains only; distance loss is not
        /// included. Example: left cardioid on axis (1.0) and right at 90° (0.5) give 20·log10(2) ≈
        /// 6.02 dB. The absolute value keeps the logarithm defined when a gain is negative, and a
        /// gain of zero on one side makes the result infinite.
        /// </summary>
        public static double calcLevelDifference(Source source, Microphone left, Microphone right)
        {
            double ratio = (AudioMath.polarMagnitude(source, left) / AudioMath.polarMagnitude(source, right));
            return 20 * Math.Log10(Math.Abs(ratio));
        }

        /// <summary>
        /// Unlike the overload above, no absolute value is taken, so the gain ratio must be
        /// positive for a finite result.
        /// </summary>
        public static double calcLevelDifference(Vector sourceNormal, Vector micANormal, Vector micBNormal, double micAPolar, double micBPolar)
        {
            double ratio = (AudioMath.polarMagnitude(sourceNormal, micANormal, micAPolar) / AudioMath.polarMagnitude(sourceNormal, micBNormal, micBPolar));
            return 20 * Math.Log10(ratio);
        }

        // theta given in degrees as a positive value
        //angle given in degrees
        public static double calcImageAngle(double sourceAngle, double ICTD, double ICLD, double theta)
        {
            //max value for perceived angle is == one half of the angle between your loudspeakers

            double perceivedAngle;

            // Image angle calculation for the 5.1 case
            if (theta == 30d)
            {
                // Branch with breakpoints fixed for loudspeakers at ±30°. The combined value is
                // |ICTD| + |ICLD|/17, treating 1 ms of time and 17 dB of level as equal shifts.
                // The sign is applied only at the end.
                perceivedAngle = 0;

                var absoluteICTD = Math.Abs(ICTD);
                var absoluteICLD = Math.Abs(ICLD);

                // Inner region is a combined value up to 0.5, with a slope of 40° per unit.
                // Example: ICTD 0.25 ms and ICLD 0 give 10°, and the boundary value 0.5 gives 20°.
                if (absoluteICTD <= -1.0 / 17.0 * absoluteICLD + 0.5 && absoluteICLD <= 17 * ( 0.5 - absoluteICTD ) )
                {
                    perceivedAngle = ( absoluteICTD + 1.0 / 17.0 * absoluteICLD ) / 0.025;
                }
                else
                {
                    // Outer region has half the slope and joins the inner one: 0.5 also gives 20°
                    // here, and 1.0 reaches 30°.
                    perceivedAngle = ( absoluteICTD + 1.0 / 17.0 * absoluteICLD + 0.5 ) / 0.05;
                }

                // Clamp to the loudspeaker angle so larger differences still place the image at
                // the speaker.
                if (perceivedAngle > 30)
                {
                    perceivedAngle = 30;
                }
                else if (perceivedAngle < -30)
                {
                    perceivedAngle = -30;
                }
                // A positive ICLD returns a negative angle and a negative ICLD a positive one.
                // With no level difference the source angle decides: zero or negative gives the
                // negative side.
                if (ICLD > 0)
                {
                    return -perceivedAngle;
                }
                else if (ICLD == 0 && sourceAngle <= 0)
                {
                    return -perceivedAngle;
                }
                else if (ICLD == 0)
                {
                    return perceivedAngle;
                }
                else
                {
                    return perceivedAngle;
                }
            }
            else
            {
                // General loudspeaker angle. timeScale and levelScale stretch the breakpoints: the
                // combined value becomes ICTD + ICLD·1.4/22.1, the inner region ends at 0.7, and
                // full deflection comes at 1.4. With both scales 1 and theta 30, these formulas
                // reduce to the branch above.
                perceivedAngle = 0;

                double absoluteICTD = Math.Abs(ICTD);
                double absoluteICLD = Math.Abs(ICLD);

                double timeScale = 1.4;
                double levelScale = 1.3;

                if (absoluteICTD <= -(timeScale / (17.0d * levelScale)) * absoluteICLD + timeScale / 2 && absoluteICLD <= 17 * levelScale * (timeScale / 2 - absoluteICTD))
                {
                    // Inner slope 4θ/(3·timeScale) maps the boundary 0.7 to 2θ/3. Example θ = 45:
                    // ICTD 0.35 ms and ICLD 0 give 0.35·180/4.2 = 15°.
                    perceivedAngle = (absoluteICTD + timeScale / (17.0d * levelScale) * absoluteICLD) * (4 * theta / (3 * timeScale));
                }
                else
                {
                    // Outer slope is half the inner one. Adding timeScale/2 keeps the curve
                    // continuous at 2θ/3 and makes it reach θ at a combined value of 1.4.
                    perceivedAngle = (absoluteICTD + timeScale / (17.0d * levelScale) * absoluteICLD + (timeScale / 2)) * (2 * theta / (3 * timeScale));
                }

                // Ensures that the image angle stays within theta degrees in either direction
                if (perceivedAngle > theta)
                {
                    perceivedAngle = theta;
                }
                else if (perceivedAngle < -theta)
                {
                    perceivedAngle = -theta;
                }

                // Applies the negative sign to appropriately signify angle location once all calculations have been made.
                // If images angle is between 0-45 degrees, no sign change.
                // If images angle is between 0-(-45), then negative sign

                if (ICLD > 0)
                {
                    return -perceivedAngle;
                }
                else if (ICLD == 0 && sourceAngle <= 0)
                {
                    return -perceivedAngle;
                }
                else if (ICLD == 0)
                {
                    return perceivedAngle;
                }
                else
                {
                    return perceivedAngle;
                }
            }
        }

        //takes in lsTheta and the target angle
        public static double findICLD(double theta, double angle)
        {
            // Returns the level difference in dB that alone places the image at angle for
            // loudspeakers at ±theta. The angle is first clamped to [−theta, theta], and only its
            // magnitude matters after that.
            double absoluteTheta = Math.Abs(theta);
            double desiredResult = 0;
            double insideLeftTarget = 0;
            double outsideLeftTarget = 0;
            double leftGain = 0;
            double rightGain = 0;

            if (angle > absoluteTheta)
            {
                angle = absoluteTheta;
            }
            else if (Math.Abs(angle) > absoluteTheta)
            {
                angle = -absoluteTheta;
            }

            // Rescales to the 30° layout with a30 = 30·|angle|/theta. The inner target is 0.425 dB
            // per degree; the outer is 0.85 dB per degree minus 8.5. Both give 8.5 dB at a30 = 20,
            // and the outer reaches 17 dB at 30.
            insideLeftTarget = 0.425 * Math.Abs(30.0d * angle / absoluteTheta);
            outsideLeftTarget = 0.85 * Math.Abs(30.0d * angle / absoluteTheta) - 8.5;

            // The outer formula applies beyond two thirds of theta. Example: theta 30 and angle 10
            // give a30 = 10, inner region, 4.25 dB.
            if (angle < -2.0d / 3.0d * absoluteTheta || angle > 2.0d / 3.0d * absoluteTheta)
            {
                desiredResult = outsideLeftTarget;
            }
            else if (Math.Abs(angle) <= 2.0d / 3.0d * absoluteTheta)
            {
                desiredResult = insideLeftTarget;
            }

            // Turns the dB target d into a constant-power gain pair with left² + right² = 1 and
            // left²/right² = 10^(d/10). So 20·log10(left/right) gives back d, up to rounding.
            leftGain = Math.Sqrt(Math.Pow(10, desiredResult / 10) / (1 + Math.Pow(10, desiredResult / 10)));
            rightGain = Math.Sqrt(1 - leftGain * leftGain);

            return 20 * Math.Log10(leftGain / rightGain);
        }

        /// <summary>
        /// Level difference still needed once the given time difference is applied; ICTD is first
        /// capped at the time difference that alone would reach the angle, so the result is not
        /// negative. Like findICTD and findICLD it depends on the size of the angle, not its side.
        /// </summary>
        public static double findICLD_ICTD(double theta, double angle, double ICTD)
        {
            // All inputs are used as magnitudes, and alpha is the target angle clamped to theta.
            ICTD = Math.Abs(ICTD);
            double ICLD = 0;
            double sourceTheta = Math.Abs(theta);
            double alpha = Math.Abs(angle);

            if (Math.Abs(angle) > sourceTheta)
            {
                alpha = sourceTheta;
            }

            // The caps equal findICTD for the same angle: 0.025·a30 ms inside two thirds of theta,
            // and 0.05·a30 − 0.5 ms outside.
            if (alpha <= 2.0d * sourceTheta / 3.0d && ICTD > 2.5d / 100.0d * Math.Abs(30.0d * alpha / sourceTheta) )
            {
                ICTD = 2.5d / 100.0d * Math.Abs(30.0d * alpha / sourceTheta);
            }
            else if (Math.Abs(alpha) > 2.0d * sourceTheta / 3.0d && ICTD > 1.0d / 20.0d * Math.Abs(30.0d * alpha / sourceTheta) - 0.5d)
            {
                ICTD = 1.0d / 20.0d * Math.Abs(30.0d * alpha / sourceTheta) - 0.5d;
            }

            if (Math.Abs(alpha) <= 2.0d * sourceTheta / 3.0d)
            {
                // Level makes up the remaining shift at 17 dB per ms of missing time. Example:
                // theta 30, angle 10 and ICTD 0.1 give a30 = 10 and ICLD = 17·(0.25 − 0.1) = 2.55
                // dB. With ICTD 0 both formulas match findICLD.
                ICLD = 17.0d * ( 0.025d * (30.0d * alpha / sourceTheta) - ICTD );
            }
            else if (alpha <= -2.0d * sourceTheta / 3.0d  || alpha >= 2.0d * sourceTheta / 3.0d)
            {
                // In the outer region 0.05·(a30 − 20) + 0.5 is the time-only value, so a30 = 30
                // with ICTD 0 gives 17 dB.
                ICLD = (17.0d) * (0.05d * (30.0d * alpha / sourceTheta - 20.0d) + 0.50d - ICTD);
            }

            return ICLD;
        }

        public static double findICTD(double theta, double angle)
        {
            // Time difference in ms that alone places the image at angle. It inverts
            // calcImageAngle's 30° branch after rescaling to a30 = 30·|angle|/theta, and angles
            // beyond theta count as theta.
            double ICTD = 0;
            double absoluteAngle = Math.Abs(angle);
            double sourceTheta = Math.Abs(theta);

            if (absoluteAngle > sourceTheta)
            {
                absoluteAngle = sourceTheta;
            }
            if (absoluteAngle <= 2.0d * sourceTheta / 3.0d)
            {
                // Inner region: 0.025 ms per degree. Angle 15 with theta 30 gives 0.375 ms, and
                // the breakpoint a30 = 20 gives 0.5 ms.
                ICTD = 2.5d / 100.0d * (30.0d * absoluteAngle / sourceTheta);
            }
            else if (absoluteAngle < -2.0d * sourceTheta / 3.0d || absoluteAngle > 2.0d * sourceTheta / 3.0d)
            {
                // Outer region: 0.05 ms per degree above 20, reaching 1.0 ms at the loudspeaker
                // angle.
                ICTD = 1.0d / 20.0d * (30.0d * absoluteAngle / sourceTheta - 20.0d) + 0.5d;
            }
            return ICTD;
        }

        /// <summary>
        /// Widens the pair symmetrically in 0.1 mm steps until the path difference, in ms, reaches
        /// ICTD. Like findMaxSpacing2 it stops at 50 m if the target cannot be reached.
        /// </summary>
        public static double findMaxSpacing(Source source, double micHeight, double ICTD)
        {
            // Both trial points start together at micHeight on the y axis, so spacing 0 means
            // coincident mics.
            Vector leftTrial = new Vector(0, micHeight, 0);
            Vector rightTrial = new Vector(0, micHeight, 0);
            double currentSpacing = 0;
            Vector leftTrialSourceLine, rightTrialSourceLine;
            double leftTrialSourceLineMagnitude = 0, rightTrialSourceLineMagnitude;

            bool foundMatch = false;

            double step = .0001;

            // in meters
            while (!foundMatch && currentSpacing < 50)
            {
                // Difference vectors are squared per component and summed with HorizontalAdd. The
                // square roots of those sums are the two path lengths.
                leftTrialSourceLine = source.getPosition().Subtract(leftTrial);
                rightTrialSourceLine = source.getPosition().Subtract(rightTrial);

                leftTrialSourceLine = leftTrialSourceLine.Multiply(leftTrialSourceLine);
                rightTrialSourceLine = rightTrialSourceLine.Multiply(rightTrialSourceLine);

                leftTrialSourceLineMagnitude = Math.Sqrt(leftTrialSourceLine.HorizontalAdd());

                rightTrialSourceLineMagnitude = Math.Sqrt(rightTrialSourceLine.HorizontalAdd());
                // Path difference in meters divided by 0.34029 m per ms gives ms, the unit of
                // ICTD.
                if (Math.Abs(leftTrialSourceLineMagnitude - rightTrialSourceLineMagnitude) / 0.34029 >= ICTD)
                {
                    foundMatch = true;
                    break;
                }

                // Spacing grows by one step per pass while each point moves half a step outward,
                // so the pair stays centered on x = 0.
                currentSpacing += step;
                GeometricFunctions.translate(leftTrial, -step / 2, 0, 0);
                GeometricFunctions.translate(rightTrial, step / 2, 0, 0);
            }
            return currentSpacing;
        }

        /// <summary>
        /// Finds the spacing at which the path difference to sourcePos equals targetICTD in ms,
        /// with the pair centered along x on micArray. It walks coarse to fine: steps start at 0.1
        /// m and shrink tenfold at each change of direction.
        /// </summary>
        public static double findMaxSpacing2(Vector sourcePos, Vector micArray, double targetICTD)
        {
            double currentSpacing = 0;

            Vector leftMic = new Vector(micArray);
            Vector rightMic = new Vector(micArray);

            // After five direction changes the last step used was 0.00001 m, which sets the
            // precision of the result.
            double passesNeeded = 5;
            // Converts meters of path difference to ms: 1000/340.29 ≈ 2.94 ms per m.
            double toMillisPerMeter = 1000.0d / M_SPEED_OF_SOUND;
            double ICTD = 0;
            double stepLength = 0.1;
            double maxSpacing = 50;
            double directionIndicator = 1;
            int directionChanges = 0;

            Line leftLine = new Line();
            Line rightLine = new Line();

            while (currentSpacing < maxSpacing)
            {

                leftLine.setStart(leftMic);
                leftLine.setEnd(sourcePos);

                rightLine.setStart(rightMic);
                rightLine.setEnd(sourcePos);

                ICTD = Math.Abs(leftLine.getLength() - rightLine.getLength()) * toMillisPerMeter;

                // Overshooting while widening turns the walk inward with a smaller step.
                // Overshooting while already moving inward keeps it going inward.
                if (ICTD > targetICTD)
                {
                    if (directionIndicator == 1)
                    {
                        directionIndicator = -1;
                        directionChanges++;
                        stepLength /= 10;
                    }

                }
                // Falling short while narrowing turns the walk outward again with a smaller step.
                if (ICTD < targetICTD && directionIndicator == -1)
                {
                    directionIndicator = 1;
                    directionChanges++;
                    stepLength /= 10;
                }

                // Exact equality of doubles is rare, so the direction-change count normally ends
                // the search. The 50 m limit ends it if the target is never reached.
                if (ICTD == targetICTD || directionChanges == passesNeeded)
                {
                    break;
                }

                currentSpacing += stepLength * directionIndicator;

                // The left and right copies keep micArray's y and z and sit at −s/2 and +s/2.
                leftMic.SetX(currentSpacing / -2);
                rightMic.SetX(currentSpacing / 2);
            }

            return currentSpacing;
        }
    }
}
