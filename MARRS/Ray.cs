/*
 * Stores a ray as an origin vector and a normal vector, each owned by the ray.
 */
namespace MARRS
{
    class Ray
    {
        private Vector _origin;
        private Vector _normal;

        public Ray()
        {
            _normal = new Vector();
            _origin = new Vector();
        }
        public Ray(Vector origin, Vector normal)
        {
            // Copies both arguments, so later edits to the caller's vectors don't reach this ray.
            _normal = new Vector(normal);
            _origin = new Vector(origin);
        }
        public Vector getOrigin()
        {
            return _origin;
        }
        public Vector getNormal()
        {
            return _normal;
        }
        public void setOrigin(Vector origin)
        {
            // Shares the argument's component array rather than copying it, and setNormal does the
            // same.
            _origin.data = origin.data;
        }
        public void setNormal(Vector normal)
        {
            _normal.data = normal.data;
        }
    }
}
