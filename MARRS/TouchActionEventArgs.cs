/*
 * Carries the details of one touch action: a long id, the action kind, a Xamarin.Forms point and a
 * contact flag, all set once by the constructor because the setters are private.
 */
using System;

using Xamarin.Forms;

namespace MARRS
{
    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact)
        {
            Id = id;
            Type = type;
            Location = location;
            IsInContact = isInContact;
        }
        public long Id { private set; get; }

        public TouchActionType Type { private set; get; }

        public Point Location { private set; get; }

        public bool IsInContact { private set; get; }
    }
}
