/*
 * Lists the six touch action kinds reported through TouchActionEventArgs.
 */
using Xamarin.Forms;

namespace MARRS
{
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled
    }
}
