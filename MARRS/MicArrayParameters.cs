/*
 * Bundles the microphone-array and source geometry settings as public double fields in one struct,
 * so each assignment or argument passes an independent copy of every value.
 */
using System.Data.SqlTypes;

namespace MARRS
{
    public struct MicArrayParameters
    {
        public double angleBtwMics;
        public double micRotationAngle;
        public double micSpacing;
        public double micHeight;

        public double leftPolarPattern;
        public double rightPolarPattern;

        public double srcHeight;
        public double srcWidth;

        public double xyAbRatio;
        public double lsTheta;
        public double imageAngle;
        public double srcDistance;
        public double srcAngle;

    }
}
