/*
 * Vector helpers used by the microphone configurators: degree/radian conversion, distance,
 * translation, azimuth/elevation conversion, and rotations about the x, y and z axes. Each
 * rotation comes three ways: on raw x, y, z values returning an array, on a Vector in place, and
 * on a Vector returning a new one (the "new" forms). The nested matrix classes hold precomputed
 * rows that are reused across many calls. For example, DesignerScenarios builds one x matrix for
 * the elevation tilt and two y matrices for opposite ±0.01° steps, then applies them on every pass
 * of its angle sweep. Every product multiplies the columns of the written rows, so each rotation
 * applies the transpose of the matrix as written.
 */
using System;

namespace MARRS
{
	public static class GeometricFunctions
	{
		public static double dotProduct(Vector a, Vector b)
		{
			return a.Dot(b);
		}

        /// <summary>
        /// Thin wrappers over Vector's own Dot and Cross, kept so callers can use the function
        /// style of the rest of this class.
        /// </summary>
        public static Vector crossProduct(Vector a, Vector b)
		{
			return a.Cross(b);
		}
		
		/// <summary>
		/// Builds a new Vector from vec and normalizes that one, instead of calling Normalize on
		/// vec.
		/// </summary>
		public static Vector normalize(Vector vec)
		{
			Vector temp = new Vector(vec);
			temp.Normalize();
			return temp;
		}

		/// <summary>
		/// Length of the difference b minus a; swapping the arguments gives the same result.
		/// </summary>
		public static double distance(Vector a, Vector b)
		{
            Vector diff = new Vector(b.Subtract(a));
            return diff.Length();
        }

        //Note: the angles relative to the virtual source are clockwise rotations (negative numbers)

        public static double degToRad(double degrees)
		{
            // Worked example: 180 degrees gives 180 × (1/180) × π = π; 90 gives π/2.
            return degrees * M_1_180 * Math.PI;
		}

		public static double radToDeg(double radians)
		{
			return radians / Math.PI * 180.0;
		}

        public const double M_1_180 = 1.0 / 180.0;

		//Translation
		public static void translate(Vector vec, double x, double y, double z)
		{
			// Adds the offsets to the vector's components in place; nothing is returned.
			vec.data[0] = vec.data[0] + x;
            vec.data[1] = vec.data[1] + y;
            vec.data[2] = vec.data[2] + z;
		}

        ///////////////////////////////////////
        ///   Rotation Matrix Calculations  ///
        ///////////////////////////////////////
        public static double[] rotateX(double x, double y, double z, double angle)
		{
			//Multiply 3x3 matrix with 3x1 matrix, return new x, new y, new z
			double[] row0 = new double[] { 1, 0, 0 };
            double[] row1 = new double[] { 0, Math.Cos(angle), -(Math.Sin(angle)) };
            double[] row2 = new double[] { 0, Math.Sin(angle), Math.Cos(angle) };

			//Matrix row multiplication
            double newX = (row0[0] * x) + (row1[0] * y) + (row2[0] * z);
            // Because the products run down the columns, newY = cos·y + sin·z and newZ = −sin·y +
            // cos·z. At angle π/2 this maps (0, 1, 0) to (0, 0, −1).
            double newY = (row0[1] * x) + (row1[1] * y) + (row2[1] * z);
            double newZ = (row0[2] * x) + (row1[2] * y) + (row2[2] * z);
            
			//Matrix row multiplication
			return new double[] {newX, newY, newZ};
		}

	    /// <summary>
	    /// Same product as the array form, but the result replaces vec's data array, so the
	    /// caller's vector changes.
	    /// </summary>
	    public static void rotateX(Vector vec, double angle)
		{
			//Multiply 3x3 matrix with 3x1 matrix, return new x, new y, new z
            Vector row0 = new Vector(1, 0, 0);
            Vector row1 = new Vector(0, Math.Cos(angle), -(Math.Sin(angle)));
            Vector row2 = new Vector(0, Math.Sin(angle), Math.Cos(angle));

            //Matrix row multiplication
            Vector newVector = new Vector();
            newVector.data[0] = (row0.data[0] * vec.data[0]) + (row1.data[0] * vec.data[1]) + (row2.data[0] * vec.data[2]);
            newVector.data[1] = (row0.data[1] * vec.data[0]) + (row1.data[1] * vec.data[1]) + (row2.data[1] * vec.data[2]);
            newVector.data[2] = (row0.data[2] * vec.data[0]) + (row1.data[2] * vec.data[1]) + (row2.data[2] * vec.data[2]);

            vec.data = newVector.data;
        }

        /// <summary>
        /// Reads vec only and returns the rotated copy, leaving vec unchanged.
        /// </summary>
        public static Vector rotateXnew(Vector vec, double angle)
		{
			//Multiply 3x3 matrix with 3x1 matrix, return new x, new y, new z
			Vector row0 = new Vector(1, 0, 0);
			Vector row1 = new Vector(0, Math.Cos(angle), -(Math.Sin(angle)));
			Vector row2 = new Vector(0, Math.Sin(angle), Math.Cos(angle));

			//Matrix row multiplication
			Vector newVector = new Vector();
			newVector.data[0] = (row0.data[0] * vec.data[0]) + (row1.data[0] * vec.data[1]) + (row2.data[0] * vec.data[2]);
			newVector.data[1] = (row0.data[1] * vec.data[0]) + (row1.data[1] * vec.data[1]) + (row2.data[1] * vec.data[2]);
			newVector.data[2] = (row0.data[2] * vec.data[0]) + (row1.data[2] * vec.data[1]) + (row2.data[2] * vec.data[2]);

			return newVector;
		}

		public static double[] rotateY(double x, double y, double z, double angle)
		{
			//Multiply 3x3 matrix with 3x1 matrix, return new x, new y, new z
			double[] row0 = new double[] { Math.Cos(angle), 0, Math.Sin(angle) };
			double[] row1 = new double[] { 0, 1, 0 };
			double[] row2 = new double[] { -(Math.Sin(angle)), 0, Math.Cos(angle) };

			//Matrix row multiplication
			double newX = (row0[0] * x) + (row1[0] * y) + (row2[0] * z);
			// Works out to newX = cos·x − sin·z and newZ = sin·x + cos·z. At angle π/2, (0, 0, 1)
			// becomes (−1, 0, 0), so a positive angle turns the forward axis toward −x.
			double newY = (row0[1] * x) + (row1[1] * y) + (row2[1] * z);
			double newZ = (row0[2] * x) + (row1[2] * y) + (row2[2] * z);

			//Matrix row multiplication
			return new double[] { newX, newY, newZ };
		}

		public static void rotateY(Vector vec, double angle)
		{
			//Multiply 3x3 matrix with 3x1 matrix
			Vector row0 = new Vector(Math.Cos(angle), 0, Math.Sin(angle));
			Vector row1 = new Vector(0, 1, 0);
			Vector row2 = new Vector(-(Math.Sin(angle)), 0, Math.Cos(angle));

			//Matrix row multiplication
			Vector newVector = new Vector();
			newVector.data[0] = (row0.data[0] * vec.data[0]) + (row1.data[0] * vec.data[1]) + (row2.data[0] * vec.data[2]);
			newVector.data[1] = (row0.data[1] * vec.data[0]) + (row1.data[1] * vec.data[1]) + (row2.data[1] * vec.data[2]);
			newVector.data[2] = (row0.data[2] * vec.data[0]) + (row1.data[2] * vec.data[1]) + (row2.data[2] * vec.data[2]);

			vec.data = newVector.data;
		}
        
        public static Vector rotateYnew(Vector vec, double angle)
		{
			//Multiply 3x3 matrix with 3x1 matrix
			Vector row0 = new Vector(Math.Cos(angle), 0, Math.Sin(angle));
			Vector row1 = new Vector(0, 1, 0);
			Vector row2 = new Vector(-(Math.Sin(angle)), 0, Math.Cos(angle));

			//Matrix row multiplication
			Vector newVector = new Vector();
			newVector.data[0] = (row0.data[0] * vec.data[0]) + (row1.data[0] * vec.data[1]) + (row2.data[0] * vec.data[2]);
			newVector.data[1] = (row0.data[1] * vec.data[0]) + (row1.data[1] * vec.data[1]) + (row2.data[1] * vec.data[2]);
			newVector.data[2] = (row0.data[2] * vec.data[0]) + (row1.data[2] * vec.data[1]) + (row2.data[2] * vec.data[2]);

			return newVector;
		}

		public static double[] rotateZ(double x, double y, double z, double angle)
		{
			//Multiply 3x3 matrix with 3x1 matrix, return new x, new y, new z
			double[] row0 = new double[] { Math.Cos(angle), -(Math.Sin(angle)), 0 };
			double[] row1 = new double[] { Math.Sin(angle), Math.Cos(angle), 0 };
			double[] row2 = new double[] { 0, 0, 1 };

			//Matrix row multiplication
			double newX = (row0[0] * x) + (row1[0] * y) + (row2[0] * z);
			// Works out to newX = cos·x + sin·y and newY = −sin·x + cos·y. At angle π/2, (1, 0, 0)
			// becomes (0, −1, 0).
			double newY = (row0[1] * x) + (row1[1] * y) + (row2[1] * z);
			double newZ = (row0[2] * x) + (row1[2] * y) + (row2[2] * z);

			//Matrix row multiplication
			return new double[] { newX, newY, newZ };
		}

		public static void rotateZ(Vector vec, double angle) 
		{
			//Multiply 3x3 matrix with 3x1 matrix, return new x, new y, new z
			Vector row0 = new Vector(Math.Cos(angle), -(Math.Sin(angle)), 0);
			Vector row1 = new Vector(Math.Sin(angle), Math.Cos(angle), 0);
			Vector row2 = new Vector(0, 0, 1);

			//Matrix row multiplication
			Vector newVector = new Vector();
			newVector.data[0] = (row0.data[0] * vec.data[0]) + (row1.data[0] * vec.data[1]) + (row2.data[0] * vec.data[2]);
			newVector.data[1] = (row0.data[1] * vec.data[0]) + (row1.data[1] * vec.data[1]) + (row2.data[1] * vec.data[2]);
			newVector.data[2] = (row0.data[2] * vec.data[0]) + (row1.data[2] * vec.data[1]) + (row2.data[2] * vec.data[2]);

			vec.data = newVector.data;
		}

        public static Vector rotateZnew(Vector vec, double angle)
		{
			//Multiply 3x3 matrix with 3x1 matrix, return new x, new y, new z
			Vector row0 = new Vector(Math.Cos(angle), -(Math.Sin(angle)), 0);
			Vector row1 = new Vector(Math.Sin(angle), Math.Cos(angle), 0);
			Vector row2 = new Vector(0, 0, 1);

			//Matrix row multiplication
			Vector newVector = new Vector();
			newVector.data[0] = (row0.data[0] * vec.data[0]) + (row1.data[0] * vec.data[1]) + (row2.data[0] * vec.data[2]);
			newVector.data[1] = (row0.data[1] * vec.data[0]) + (row1.data[1] * vec.data[1]) + (row2.data[1] * vec.data[2]);
			newVector.data[2] = (row0.data[2] * vec.data[0]) + (row1.data[2] * vec.data[1]) + (row2.data[2] * vec.data[2]);

			return newVector;
		}

        //Angles based on azimuth (0, 2-PI) and elevation (PI/2, -PI/2)
        public static Vector anglesToVector(double azimuth, double elevation) 
		{
            // Azimuth is measured from +z toward +x and elevation from the horizontal toward +y.
            // Azimuth 0 with elevation 0 gives (0, 0, 1); azimuth π/2 gives (1, 0, 0). The result
            // has unit length for any inputs.
            return new Vector(Math.Sin(azimuth) * Math.Cos(elevation), Math.Sin(elevation), Math.Cos(azimuth) * Math.Cos(elevation));
		}

        //Convert vector to azimuth angle for polar pattern calc
        public static double VectorToAzimuth(Vector vec)
		{
            //Find the planar angle at the vector
            double azimuth = Math.Atan(vec.data[0] / vec.data[2]);

            //Adjust angle to correct values
            if (vec.data[2] < 0)
            {
                if (vec.data[2] >= 0)
                {
                    azimuth += Math.PI;
                }
                else {
                    azimuth -= Math.PI;
                }
            };
            
            //Handle zero division errors
            if (vec.data[0] == 0 && vec.data[2] == 0)
            {
                // When x and z are both 0, 0/0 gives NaN, so the angle is set to 0 here instead.
                azimuth = 0;
            };

            return azimuth;
        }

        public static void VectorToAngles(Vector vecIn, out double destAzimuth, out double destElevation)
		{
            // Asin of y equals the true elevation only for a unit-length vector. A y outside −1 to
            // 1 makes Math.Asin return NaN.
            destElevation = Math.Asin(vecIn.data[1]);
            destAzimuth = VectorToAzimuth(vecIn);
		}
        
		public static void printVector(Vector vec)
		{
		}

		////////////////////////////////////////
		///    Rotation Matrices for speed   ///
		////////////////////////////////////////
		public class xRotationMatrix
		{
			/// <summary>
			/// The rows are filled once in the constructor, so each applyToVector call costs only
			/// multiplications and no sin or cos.
			/// </summary>
			private Vector row0;
			private Vector row1;
			private Vector row2;

			public xRotationMatrix(double angle)
			{
				this.row0 = new Vector(1, 0, 0);
				this.row1 = new Vector(0, Math.Cos(angle), -(Math.Sin(angle)));
				this.row2 = new Vector(0, Math.Sin(angle), Math.Cos(angle));
			}

			/// <summary>
			/// Reads vec without changing it and returns a new vector, using the same transposed
			/// product as rotateXnew.
			/// </summary>
			public Vector applyToVector(Vector vec)
			{
				//Matrix row multiplication
				Vector newVector = new Vector();

				newVector.data[0] = (row0.data[0] * vec.data[0]) + (row1.data[0] * vec.data[1]) + (row2.data[0] * vec.data[2]);
				newVector.data[1] = 
                    (row0.data[1] * vec.data[0]) + (row1.data[1] * vec.data[1]) + (row2.data[1] * vec.data[2]);
				newVector.data[2] = (row0.data[2] * vec.data[0]) + (row1.data[2] * vec.data[1]) + (row2.data[2] * vec.data[2]);

				return newVector;
			}
		}
		public class yRotationMatrix 
		{
			/// <summary>
			/// Rows for the y-axis rotation. A matrix built with a positive angle turns (0, 0, 1)
			/// toward −x, as rotateY does.
			/// </summary>
			private Vector row0;
			private Vector row1;
			private Vector row2;

            public yRotationMatrix(double angle)
			{
				//Multiply 3x3 matrix with 3x1 matrix
				this.row0 = new Vector(Math.Cos(angle), 0, Math.Sin(angle));
				this.row1 = new Vector(0, 1, 0);
				this.row2 = new Vector(-(Math.Sin(angle)), 0, Math.Cos(angle));
			}

            /// <summary>
            /// DesignerScenarios applies one of these per 0.01° step to each microphone
            /// orientation, accumulating the turn step by step.
            /// </summary>
            public Vector applyToVector(Vector vec)
			{
				Vector newVector = new Vector();

				//Matrix row multiplication
				newVector.data[0] = (row0.data[0] * vec.data[0]) + (row1.data[0] * vec.data[1]) + (row2.data[0] * vec.data[2]);
				newVector.data[1] = (row0.data[1] * vec.data[0]) + (row1.data[1] * vec.data[1]) + (row2.data[1] * vec.data[2]);
				newVector.data[2] = (row0.data[2] * vec.data[0]) + (row1.data[2] * vec.data[1]) + (row2.data[2] * vec.data[2]);

				return newVector;
			}
		}
		public class zRotationMatrix 
		{
			/// <summary>
			/// Rows for the z-axis rotation, with the same column-wise product as rotateZnew.
			/// </summary>
			private Vector row0;
			private Vector row1;
			private Vector row2;

            public zRotationMatrix(double angle)
			{
                this.row0 = new Vector(Math.Cos(angle), -(Math.Sin(angle)), 0);
                this.row1 = new Vector(Math.Sin(angle), Math.Cos(angle), 0);
				this.row2 = new Vector(0, 0, 1);
			}

			public Vector applyToVector(Vector vec)
			{
				Vector newVector = new Vector();

				//Matrix row multiplication
				newVector.data[0] = (row0.data[0] * vec.data[0]) + (row1.data[0] * vec.data[1]) + (row2.data[0] * vec.data[2]);
				newVector.data[1] = (row0.data[1] * vec.data[0]) + (row1.data[1] * vec.data[1]) + (row2.data[1] * vec.data[2]);
				newVector.data[2] = (row0.data[2] * vec.data[0]) + (row1.data[2] * vec.data[1]) + (row2.data[2] * vec.data[2]);

				return newVector;
			}
		}
    }
}
