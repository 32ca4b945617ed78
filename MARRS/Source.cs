/*
 * Holds a source's position as a single Vector that callers can read and overwrite.
 */
namespace MARRS
{
    /// <summary>
    /// Represents an omnidirectional source that emanates rays in 3D space
    /// </summary>
    public class Source
    {
        private Vector _position;

        public Source()
        {
            _position = new Vector(0.0,0.0,0.0);
        }
        public Source(double x, double y, double z)
        {
            _position = new Vector(x, y, z);
        }
        public Source(Vector position)
        {
            // Keeps the caller's vector itself, so later edits to it move this source.
            _position = position;
        }
        public void setPosition(Vector position)
        {
            // Copies components into the existing vector, so anyone holding it sees the move.
            _position.SetX(position.data[0]);
            _position.SetZ(position.data[2]);
            _position.SetY(position.data[1]);
        }
        public Vector getPosition()
        {
            return _position;
        }
    }
}
