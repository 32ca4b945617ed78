/*
 * Declares a Xamarin.Forms routing effect resolved by its string name; OnTouchAction forwards a
 * touch to TouchAction subscribers, with the element as sender.
 */
using Xamarin.Forms;

namespace MARRS
{
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("XamarinDocs.TouchEffect")
        {
        }

        public bool Capture { set; get; }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            // Does nothing when no handler is attached.
            TouchAction?.Invoke(element, args);
        }

        public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);
    }
}
