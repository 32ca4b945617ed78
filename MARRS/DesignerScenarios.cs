using System;

namespace MARRS
{
	/// <summary>
	/// Static entry points that turn a wanted stereo image angle into a microphone spacing and a
	/// pair angle, with the maths done by AudioMath.
	/// </summary>
	public static class DesignerScenarios
	{
		/// <summary>
		/// Predicts where a source lands in the stereo image for a given pair, from its time and
		/// level differences between the two mics; theta is handed through unchanged to AudioMath.
		/// </summary>
		public static double calcReproductionAngle(Source source, double sourceAngle, Microphone leftMic, Microphone rightMic, double theta)
		{
			double timeDifference = AudioMath.calcTimeDifference(source, leftMic, rightMic);
			double levelDifference = AudioMath.calcLevelDifference(source, leftMic, rightMic);

			return AudioMath.calcImageAngle(sourceAngle, timeDifference, levelDifference, theta);
		}

		/// <summary>
		/// The pattern names in choice order, omni (1) to figure-8 (6).
		/// </summary>
		public static readonly string[] PolarPatternNames = { "Omni", "Sub Cardioid", "Cardioid", "Super Cardioid", "Hyper Cardioid", "Figure 8" };

		/// <summary>
		/// choiceIndex is the label's place in PolarPatternNames, counted from 1.
		/// </summary>
		public static double userPolarPatternChoice(string microphoneLabel)
		{
			bool isValidChoice = true;
			int choiceIndex = Array.IndexOf(PolarPatternNames, microphoneLabel) + 1;

			do
			{
                isValidChoice = true;

                //Loop until valid choice made
				if (choiceIndex < 1 || choiceIndex > 6)
				{
					//Invalid choice: an unknown label falls to omni, as the switch's default does
					isValidChoice = false;
					choiceIndex = 1;

                };

			} while (isValidChoice != true);

			//Convert the user's choice to the equivalent constant
			switch (choiceIndex)
			{
				// Choices 1 to 6 map in order from omni to figure-8; anything else falls to omni.
				case (1):
					{
						return AudioMath.POLAR_PATTERN_OMNI;
					}
				case (2):
					{
						return AudioMath.POLAR_PATTERN_SUB_CARDIOID;
					}
				case (3):
					{
						return AudioMath.POLAR_PATTERN_CARDIOID;
					}
				case (4):
					{
						return AudioMath.POLAR_PATTERN_SUPER_CARDIOID;
					}
				case (5):
					{
						return AudioMath.POLAR_PATTERN_HYPER_CARDIOID;
					}
				case (6):
					{
						return AudioMath.POLAR_PATTERN_FIGURE_8;
					}
				default:
					{
						return AudioMath.POLAR_PATTERN_OMNI; //default 
					}
			}
		}

		// Ratio Mic Configurator - Algorithm 1:
		// Traverse the microphone angle range to find the subtended angle, given a distance
		// For each mic configuration, test the magnitude response at the source angle, returning the angle where the magnitude is closest to the correct level
		public static MicConfig findMicConfig(double theta, double imageAngle, double sourceAngle, double sourceDistance, double micHeight, double micElevationAngle, double polarPattern, double xy_ab_ratio)
		{
			// Algorithm 1: steps the pair open in 0.01 degree steps until the left/right level
			// ratio toward the source reaches the level difference the image angle asks for.
			MicConfig ret = new MicConfig();

			// A centred source needs no time or level difference, so the pair collapses to zero
			// spacing and zero angle.
			if (sourceAngle == 0)
			{
                ret.spacing = 0; //distance in meters
                ret.subtendedAngle = 0; //angle in degrees
                return ret;
			}

			//Ensure positive values to fill reverse curve wedge (Same azimuth angle for mic pair)
			imageAngle = Math.Abs(imageAngle);

			//Ensure source is positioned to the left
			if (sourceAngle > 0) sourceAngle *= -1;

			//Convert from Degrees to Radians
			double angleRad = GeometricFunctions.degToRad(sourceAngle);
			// Converted for the elevation tilt applied to each mic orientation in the loop below.
			double elevationMicAngle = GeometricFunctions.degToRad(micElevationAngle);

			//Create the virtual source vector 
			Vector v_source = new Vector(Math.Sin(angleRad), 0, Math.Cos(angleRad));
			// The source lies in the horizontal plane at y = 0, a unit direction scaled to the
			// given distance.
			v_source.Multiply(sourceDistance);

            Source source = new Source(v_source);

            Vector micLeftPos = new Vector(0, micHeight, 0);
            Vector micRightPos = new Vector(0, micHeight, 0);

			//Compute max spacing width allowed given micArrayAngle
			double estimateICTD = AudioMath.findICTD(theta, imageAngle);
			// Stays 0 when the ratio is 0 or less, which gives a coincident pair with no time
			// difference.
			double maxMicSpacing = 0;

			if (xy_ab_ratio > 0)
			{
				maxMicSpacing = AudioMath.findMaxSpacing2(v_source, micLeftPos, estimateICTD);
			}

			// A ratio of exactly 1 means the whole image comes from spacing alone, so the mics
			// stay parallel.
			if (xy_ab_ratio == 1)
			{
				ret.spacing = maxMicSpacing; //distance in meters
				ret.subtendedAngle = 0; //angle in degrees
				return ret;
			}

			//Find the maximum spacing, given the axis ratio
			double imagedMaxSpacing = maxMicSpacing * xy_ab_ratio;

			// The pair sits symmetric about the origin, so its centre stays at x = 0 as the
			// spacing changes.
			micLeftPos = new Vector(-imagedMaxSpacing/2, micHeight, 0);
			micRightPos = new Vector(imagedMaxSpacing/2, micHeight, 0);


            //Create the microphone objects
            //Basically, we have one mic pair - that rotates about its x-axis (elevation angle)
            Microphone micLeft = new Microphone(micLeftPos, new Vector(0,0,1), polarPattern);
            Microphone micRight = new Microphone(micRightPos, new Vector(0,0,1), polarPattern);

            //Find the pathlength difference between each mic
            Line lineLeft = new Line(micLeftPos, v_source);
            Line lineRight = new Line(micRightPos, v_source);
			// Dividing by 0.34029 turns metres into milliseconds at about 340 m/s; for example a
			// 0.034 m path difference gives about 0.1 ms.
			double distanceDifference = (lineLeft.getLength() - lineRight.getLength())/0.34029; //meters -> ms conversion

			//Find the level difference based on the imaging angle
            double estimateICLD = 0;

            // With spacing present the level difference only has to make up what the time
            // difference leaves over; a coincident pair has to carry the full image angle through
            // level alone.
            if (xy_ab_ratio > 0)
            {
				estimateICLD = AudioMath.findICLD_ICTD(theta, imageAngle, distanceDifference);
			}
			else
			{
				estimateICLD = AudioMath.findICLD(theta, imageAngle);
			}

            Vector micLeftOrientation = new Vector(0, 0, 1);
            Vector micRightOrientation = new Vector(0, 0, 1);
            Vector rotationLeft = new Vector(micLeftOrientation);
            Vector rotationRight = new Vector(micRightOrientation);
            double magLeftBack = 0.0;
            double magRightBack = 0.0;
            double currentMagnitudeRatio = 0.0;
            double imageAngleFound = 0;
            // Turns the dB level difference into a linear ratio, e.g. 6 dB gives about 2.0.
            double magnitudeRatio = Math.Pow(10, estimateICLD / 20.0);
            double prevMagnitudeRatio = 0.0;
			const double azimuthStepSize = 0.01;

			//Create rotation matrices and apply the elevation angle towards source
			GeometricFunctions.yRotationMatrix mat1 = new GeometricFunctions.yRotationMatrix(GeometricFunctions.degToRad(azimuthStepSize));
			GeometricFunctions.yRotationMatrix mat2 = new GeometricFunctions.yRotationMatrix(GeometricFunctions.degToRad(-azimuthStepSize));
			GeometricFunctions.xRotationMatrix matX = new GeometricFunctions.xRotationMatrix(elevationMicAngle);

			// The left and right orientations turn opposite ways by one step each pass, so the
			// full pair angle is twice the loop angle.
			for (double angle = 0.0; angle < 180.0; angle += azimuthStepSize)
            {
                //Set the microphone to that angle, tilted by the elevation angle
                rotationLeft = matX.applyToVector(micLeftOrientation);
                rotationRight = matX.applyToVector(micRightOrientation);

                micLeft.setOrientation(rotationLeft);
                micRight.setOrientation(rotationRight);

                //Find the magnitude towards the source
				magLeftBack = AudioMath.polarMagnitude(source, micLeft);
				magRightBack = AudioMath.polarMagnitude(source, micRight);

				// Dividing by zero gives infinity or NaN when the right mic has a null toward the
				// source.
				currentMagnitudeRatio = Math.Abs(magLeftBack / magRightBack);
				// The search stops once the ratio starts to fall, since opening the pair further
				// will not reach the target; angleFound then stays false.
				if (currentMagnitudeRatio > prevMagnitudeRatio) { prevMagnitudeRatio = currentMagnitudeRatio; }
				else if(currentMagnitudeRatio < prevMagnitudeRatio) { break; };

                //Check if we found the minimum difference...this should occur when it crosses the 0-dB mark
	            // if the current magnitude is greater than the previous magnitude, our estimate is valid
				//  if it overshot the optimal estimate mark, then break
				if (currentMagnitudeRatio >= magnitudeRatio)
	            {
		            ret.angleFound = true;
		            // Each mic has turned by angle, so the pair is open by twice that amount.
		            imageAngleFound = angle * 2;
	                break;
	            }

				//Rotate each microphone by the step size in the angle traversal
	            micLeftOrientation = mat1.applyToVector(micLeftOrientation);
	            micRightOrientation = mat2.applyToVector(micRightOrientation);
            };

			ret.spacing = imagedMaxSpacing;
			ret.subtendedAngle = imageAngleFound;
			return ret;
		}

		// Ratio Mic Configurator - Algorithm 2:
		// Traverse the microphone angle range to find the subtended angle, given a distance
		// For each mic configuration, test the magnitude response at the source angle, returning the angle where the magnitude is closest to the correct level

		public static MicConfig findMicConfig(MicArrayParameters param)
		{
			// Algorithm 2: same setup as Algorithm 1, but it refines the pair angle by reversing
			// and shrinking the step each time the target ratio is crossed.
			MicConfig ret = new MicConfig();

			if (param.srcAngle == 0)
			{
				ret.spacing = 0; //distance in meters
				ret.subtendedAngle = 0; //angle in degrees
				return ret;
			}

            // This changes the caller's MicArrayParameters object, together with the srcAngle sign
            // flip below.
            param.imageAngle = Math.Abs(param.imageAngle);

			//Ensure source is positioned to the left
			if (param.srcAngle > 0) param.srcAngle *= -1;

			//Convert from Degrees to Radians
            double angleRad = GeometricFunctions.degToRad(param.srcAngle);
            double elevationMicAngle = GeometricFunctions.degToRad(param.micRotationAngle);

			//Create the virtual source vector
			Vector v_source = new Vector(Math.Sin(angleRad), 0, Math.Cos(angleRad));
			v_source.Multiply(param.srcDistance);
            // Unlike Algorithm 1, the source can sit above or below the horizontal plane.
            v_source.SetY(param.srcHeight);

            Source source = new Source(v_source);

			Vector micLeftPos = new Vector(0, param.micHeight, 0);
			Vector micRightPos = new Vector(0, param.micHeight, 0);


			//Compute max spacing width allowed given micArrayAngle
            double estimateICTD = AudioMath.findICTD(param.lsTheta, param.imageAngle);
            double maxMicSpacing = 0;

            if (param.xyAbRatio > 0)
            {
                maxMicSpacing = AudioMath.findMaxSpacing2(v_source, micLeftPos, estimateICTD);
            }

            if (param.xyAbRatio == 1)
			{
                ret.spacing = maxMicSpacing; //distance in meters
				ret.subtendedAngle = 0; //angle in degrees
                return ret;
			}

            //Find the maximum spacing, given the axis ratio
            double imagedMaxSpacing = maxMicSpacing * param.xyAbRatio;

            micLeftPos = new Vector(-imagedMaxSpacing / 2, param.micHeight, 0);
            micRightPos = new Vector(imagedMaxSpacing / 2, param.micHeight, 0);

            //Create the microphone objects
            //Basically, we have one mic pair - that rotates about its x-axis (elevation angle)
            Microphone micLeft = new Microphone(micLeftPos, new Vector(0, 0, 1), param.leftPolarPattern);
			// Both mics use leftPolarPattern.
			Microphone micRight = new Microphone(micRightPos, new Vector(0, 0, 1), param.leftPolarPattern);

			//Find the pathlength difference between each mic
			Line lineLeft = new Line(micLeftPos, v_source);
			Line lineRight = new Line(micRightPos, v_source);
			double distanceDifference = (lineLeft.getLength() - lineRight.getLength()) / 0.34029; //meters -> ms conversion

			//Find the level difference based on the imaging angle
            double estimateICLD;

			if (param.xyAbRatio > 0)
			{
                estimateICLD = AudioMath.findICLD_ICTD(param.lsTheta, param.imageAngle, distanceDifference);
            }
			else
			{
                estimateICLD = AudioMath.findICLD(param.lsTheta, param.imageAngle);
			}

            int iterations = 0;
            int maxIterations = 10000;

            double angleRad2 = 0;
            double imageAngleFound = 0;
            // 0.1 degree in radians; the search runs in radians and is converted to degrees only
            // on return.
            double azimuthStepSize = 0.0017453292519943296; //(0.1 degree/180)*PI
            int smallerStepCount = 0;

            Vector rotationLeft = new Vector(0, 0, 1);
            Vector rotationRight = new Vector(0, 0, 1);

            double magLeftBack = 0.0;
            double magRightBack = 0.0;
            double currentMagnitudeRatio = 0.0;
            double prevMagnitudeRatio = 0.0;

            double magnitudeRatio = Math.Pow(10, estimateICLD / 20.0);

            bool largerThanDemanded = false;
            // 1 steps the pair open and -1 steps it closed; each time the direction flips the step
            // shrinks tenfold.
            double stepMultiplier = 1;

            //Create rotation matrices and apply the elevation angle towards source
            GeometricFunctions.xRotationMatrix matrix = new GeometricFunctions.xRotationMatrix(elevationMicAngle);

            while (iterations < maxIterations)
            {
                //Left microphone moves from angleRad to 0; Right microphone moves from -angleRad to 0.0
                rotationLeft = new Vector(Math.Sin(-angleRad2), 0, Math.Cos(angleRad2));
                rotationRight = new Vector(Math.Sin(angleRad2), 0, Math.Cos(angleRad2));

                rotationLeft = matrix.applyToVector(rotationLeft);
                rotationRight = matrix.applyToVector(rotationRight);

                micLeft.setOrientation(rotationLeft);
                micRight.setOrientation(rotationRight);

                magLeftBack = AudioMath.polarMagnitude(source, micLeft);
                magRightBack = AudioMath.polarMagnitude(source, micRight);

                currentMagnitudeRatio = Math.Abs(magLeftBack / magRightBack);
                if (currentMagnitudeRatio > prevMagnitudeRatio) { prevMagnitudeRatio = currentMagnitudeRatio; }
                else if (currentMagnitudeRatio < prevMagnitudeRatio && !largerThanDemanded) break;

                //Check if we found the minimum difference...this should occur when it crosses the 0-dB mark
                //  if the current magnitude is greater than the previous magnitude, our estimate is valid
                //  if it overshot the optimal estimate mark, then break

                //Current mag is smaller than estimate.
                if (currentMagnitudeRatio < magnitudeRatio)
                {
                    if (stepMultiplier == -1)
                    {
                        azimuthStepSize /= 10;
                        stepMultiplier = 1;
                        smallerStepCount++;
                    }
                }
                //Current mag is bigger than estimate. (Overshot estimate)
                else if (currentMagnitudeRatio > magnitudeRatio)
                {
                    largerThanDemanded = true;
                    //Step backwards in angle traversal and make 10x smaller step.
                    if (stepMultiplier == 1)
                    {
                        azimuthStepSize /= 10;
                        stepMultiplier = -1;
                        smallerStepCount++;
                    }
                }

                //Entered final step - done.
                if (currentMagnitudeRatio == magnitudeRatio || smallerStepCount == 5)
                {
                    //Found the same value for magnitude difference to a specified tolerance
                    ret.angleFound = true;
                    imageAngleFound = angleRad2 * 2;
                    break;
                }

                //Check if we're done or if we need to keep it going.
                //Rotate the microphone not facing the source back the ammount of step size in the angle traversal
                angleRad2 += azimuthStepSize * stepMultiplier;

                //Catch to make sure we don't go beyond the 360.
                if (angleRad2 == 360) break;

                iterations++;
            };

            ret.spacing = imagedMaxSpacing;
            // imageAngleFound is in radians, e.g. 0.5236 rad gives 30 degrees.
            ret.subtendedAngle = ((imageAngleFound / Math.PI) * 180); //Returns in degrees
            return ret;
		}
	}
}
