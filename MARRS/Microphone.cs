namespace MARRS
{
    public class Microphone
    {
        Vector _position;
        Vector orientation;
        double _pattern;

        public Microphone()
        {
            _position = new Vector(0,0,0);
            orientation = new Vector(0,0,0);
            _pattern = 0;
        }

        /// <summary>
        /// Wraps each argument in a new Vector through its copy constructor, so the microphone
        /// holds its own Vector instances rather than the caller's.
        /// </summary>
        public Microphone(Vector position, Vector orientation, double pattern)
        {
            _position = new Vector(position);
            this.orientation = new Vector(orientation);
            _pattern = pattern;
        }

        public void Update(Vector position, Vector orientation, double pattern)
        {
            // Replaces only the data member, not the Vector object, so a Vector obtained earlier
            // from getPosition or getOrientation reflects the update.
            this._position.data = position.data;
            this.orientation.data = orientation.data;
            _pattern = pattern;


        }
        public void setPosition(Vector position)
        {
            this._position.data = position.data;
        }

        public void setOrientation(Vector orientation)
        {
            this.orientation.data = orientation.data;
        }

        public Vector getPosition()
        {
            // Returns the stored instance itself, so changing its data changes this microphone's
            // position.
            return _position;
        }

        public Vector getOrientation()
        {
            return orientation;
        }

        public double getPattern()
        {
            return _pattern;
        }
    }
}
