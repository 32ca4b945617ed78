using System;

namespace MARRS
{

    /// <summary>
    //A 3D vector class.
    /// </summary>
    public class Vector
    {
        /// <summary>
        /// Always exactly three components, in x, y, z order, because the setter enforces the
        /// length.
        /// </summary>
        private double[] comp = new double[3];

        //Getters and setters for vector data

        public double[] data
        {
            // Returns the internal array itself, so writes through it change this vector.
            get
            {
                return comp;
            }

            set
            {
                // The array is stored without copying, so caller and vector share it afterwards. A
                // null value throws NullReferenceException here.
                if (value.Length == 3)
                {
                    comp = value;
                }
                else
                {
                    throw new System.ArrayTypeMismatchException();
                }
            }

        }

        /// <summary>
        ///Default constructor for creating a zero vector
        /// </summary>
        /// 
        public Vector()
        {
            comp[0] = 0.0;
            comp[1] = 0.0;
            comp[2] = 0.0;
        }

        /// <summary>
        ///Constructor for efficient initialization of identical component value vectors
        /// </summary>
        /// 
        public Vector(double a)
        {
            comp[0] = a;
            comp[1] = a;
            comp[2] = a;
        }

        /// <summary>
        /// Constructor for filling in vector components individually upon initializion
        /// </summary>
        /// 

        public Vector(double x, double y, double z)
        {
            comp[0] = x;
            comp[1] = y;
            comp[2] = z;
        }

        /// <summary>
        ///Copy constructor
        /// </summary>
        /// <param name="Other">The vector to be copied.</param>

        public Vector(Vector Other)
        {
            // Copies values, not the array, so the two vectors stay independent.
            comp[0] = Other.data[0];
            comp[1] = Other.data[1];
            comp[2] = Other.data[2];
        }


        /// <summary>
        /// Explicit X setter
        /// </summary>
        /// 
        public void SetX(double x)
        {
            comp[0] = x;
        }

        /// <summary>
        /// Explicit Y setter
        /// </summary>
        /// 
        public void SetY(double y)
        {
            comp[1] = y;
        }

        /// <summary>
        /// Explicit Z setter
        /// </summary>
        /// 
        public void SetZ(double z)
        {
            comp[2] = z;
        }

        /// <summary>
        /// Raise method for vector components with an explicit y exponent
        /// </summary>
        /// 
        public Vector Pow(int y)
        {
            // Overwrites this vector's components as well as returning a copy. An exponent of zero
            // or below makes every component 1. (2,3,-1).Pow(3) gives (8,27,-1).
            double product;

            for (int i = 0; i < 3; i++)
            {
                product = 1.0;
                for (int j = 0; j < y; j++)
                {
                    product = product * this.comp[i];
                }
                this.comp[i] = product;
            }
            return new Vector(this.comp[0], this.comp[1], this.comp[2]);
        }

        /// <summary>
        /// Single squaring of each vector component value
        /// </summary>
        /// 

        public Vector Square()
        {
            // Unlike Pow, this leaves the calling vector unchanged.
            return new Vector(this.comp[0] * this.comp[0], this.comp[1] * this.comp[1], this.comp[2] * this.comp[2]);
        }

        /// <summary>
        /// Outputs squared vector length
        /// </summary>
        /// 

        public double SquareLength()
        {
            return this.comp[0] * this.comp[0] + this.comp[1] * this.comp[1] + this.comp[2] * this.comp[2];
        }

        /// <summary>
        /// Subtracts <paramref name="b"/> from the calling vector and returns the result
        /// </summary>
        /// 
        public Vector Subtract(Vector b)
        {
            return new Vector(this.comp[0] - b.data[0], this.comp[1] - b.data[1], this.comp[2] - b.data[2]);
        }

        /// <summary>
        /// Multiplies <paramref name="b"/> by all three components of the vector
        /// and stores the result back into the vector
        /// </summary>
        /// 
        public void Multiply(double b)
        {
            // Changes this vector in place and returns nothing.
            this.comp[0] = this.comp[0] * b;
            this.comp[1] = this.comp[1] * b;
            this.comp[2] = this.comp[2] * b;

        }


        /// <summary>
        /// Multiplies by <paramref name="b"/> by all three components of the vector
        /// and returns the result as a new vector
        /// </summary>
        /// 
        public Vector Multiply(Vector b)
        {
            // Component-wise product, not dot or cross: (1,2,3) with (4,5,6) gives (4,10,18).
            Vector result = new Vector();

            result.comp[0] = this.comp[0] * b.comp[0];
            result.comp[1] = this.comp[1] * b.comp[1];
            result.comp[2] = this.comp[2] * b.comp[2];

            return result;
        }


        /// <summary>
        /// Adds <paramref name="b"/> to the calling vector and returns the result
        /// </summary>
        /// 
        public Vector Sum(Vector b)
        {
            return new Vector(this.comp[0] + b.data[0], this.comp[1] + b.data[1], this.comp[2] + b.data[2]);
        }

        /// <summary>
        /// Adds scalar <paramref name="b"/> to each component of the calling vector and stores the result in the vector
        /// </summary>
        /// 
        public void Sum(double b)
        {
            // Changes this vector in place: (1,2,3).Sum(1) becomes (2,3,4).
            this.comp[0] = this.comp[0] + b;
            this.comp[1] = this.comp[1] + b;
            this.comp[2] = this.comp[2] + b;
        }

        /// <summary>
        /// Computes and returns vector length
        /// </summary>
        /// 
        public double Length()
        {
            return Math.Sqrt(this.SquareLength());
        }

        /// <summary>
        /// Computes the sum of all vector component values
        /// </summary>
        /// 
        public double HorizontalAdd()
        {
            // (1,2,3) gives 6. Applied to a component-wise Multiply, the result equals Dot.
            return this.comp[0] + this.comp[1] + this.comp[2];
        }

        /// <summary>
        /// Computes the dot product of the calling vector and <paramref name="vecIn"/>
        /// </summary>
        /// 
        public double Dot(Vector vecIn)
        {
            return this.comp[0] * vecIn.comp[0] + this.comp[1] * vecIn.comp[1] + this.comp[2] * vecIn.comp[2];
        }

        /// <summary>
        /// Computes the cross product of the calling vector and <paramref name="vecIn"/> and returns it as a new vector
        /// </summary>
        /// 
        public Vector Cross(Vector vecIn)
        {
            // a.Cross(b) equals -b.Cross(a). (1,0,0) crossed with (0,1,0) gives (0,0,1).
            return new Vector(this.comp[1] * vecIn.comp[2] - this.comp[2] * vecIn.comp[1],
                this.comp[2] * vecIn.comp[0] - this.comp[0] * vecIn.comp[2],
                this.comp[0] * vecIn.comp[1] - this.comp[1] * vecIn.comp[0]);
        }

        /// <summary>
        /// Normalizes the calling vector in place
        /// </summary>
        /// 
        public void Normalize()
        {
            // (3,0,4) has length 5 and becomes (0.6,0,0.8). A zero vector divides 0 by 0, so every
            // component becomes NaN.
            double length = Math.Sqrt(this.SquareLength());

            for (int i = 0; i < 3; i++)
            {
                this.comp[i] = this.comp[i] / length;
            }
        }

    }
}
