using System;
namespace MARRS
{
    /// <summary>
    /// A segment kept as start, end, unit direction and length.
    /// </summary>
    class Line
    {
        private Vector _start;
        private Vector _end;

        private Vector _normal;
        private double _length;

        public Line()
        {
            _start = new Vector(0, 0, 0);
            _end = new Vector(0, 0, 0);

            _normal = new Vector(0, 0, 0);

            updateNormal();
            updateLength();
        }

        public Line(Vector start, Vector end)
        {
            // Start and end are copied so the caller's vectors are not aliased.
            _start = new Vector(start);
            _end = new Vector(end);

            _normal = new Vector(0, 0, 0);
            

            updateNormal();
            updateLength();
        }

        /// <summary>
        /// Builds the end from a direction and length; the normal is kept unit, as in the other
        /// constructors.
        /// </summary>
        public Line(Vector start, Vector normal, double length)
        {
            _start = new Vector(start);
            _length = length;
            setNormal(normal);
        }

        //Accessors
        public Vector getStart() { return (_start); }
        public Vector getEnd() { return (_end); }
        public Vector getNormal() { return (_normal); }
        public double getLength() { return (_length); }

        /// <summary>
        /// The point is copied, so later changes to the argument do not move this line.
        /// </summary>
        public void setStart(Vector start) { _start = new Vector(start); updateNormal(); updateLength(); }
        public void setEnd(Vector end) { _end = new Vector(end); updateNormal(); updateLength(); }

        public void setNormal(Vector normal)
        {
            _normal = new Vector(normal);
            _normal.Normalize();
            Vector scaled = new Vector(_normal);
            scaled.Multiply(_length);
            _end = _start.Sum(scaled);
        }

        private void updateNormal()
        {
            // Zero-length lines normalize a zero vector.
            _normal = _end.Subtract(_start);
            _normal.Normalize();
        }

        private void updateLength() { _length = GeometricFunctions.distance(_start, _end); }

    }
}
