/*
 * Forwards the native view's touch events to the shared MARRS.TouchEffect. OnAttached finds that
 * effect among the element's effects and subscribes OnTouch to the native view. OnTouch turns each
 * MotionEvent into a pointer id, a TouchActionType and a location in device-independent units.
 * Send then raises OnTouchAction with the Forms element as sender. _isInside carries the last
 * inside or outside result from one event to the next, so that a crossing of the view's edge is
 * reported once.
 */
using System;
using System.Linq;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("XamarinDocs")]
[assembly: ExportEffect(typeof(MARRS.Droid.TouchEffect), "TouchEffect")]

namespace MARRS.Droid
{
    /// <summary>
    /// The Android side of MARRS.TouchEffect: the view's touch events become OnTouchAction calls
    /// with locations in device-independent units. With Capture every event of a touch goes to
    /// this element, even outside it; without, moves outside it report Exited and moves back in
    /// report Entered.
    /// </summary>
    public class TouchEffect : PlatformEffect
    {
        private Android.Views.View _view;
        private MARRS.TouchEffect _touchEffect;
        /// <summary>
        /// Whether the last examined position lay inside the view. It is set true on every press
        /// and rewritten for each pointer in the Move loop, so with several pointers the last one
        /// looped over decides it.
        /// </summary>
        private bool _isInside;

        protected override void OnAttached()
        {
            // Control is used when the effect sits on a native control, otherwise Container;
            // attach and detach both work on this one view.
            _view = Control ?? Container;
            // If no matching MARRS.TouchEffect is found, nothing is subscribed. OnDetached tests
            // the same pair, so it only unsubscribes what OnAttached subscribed.
            _touchEffect = Element.Effects.OfType<MARRS.TouchEffect>().FirstOrDefault();
            if (_view != null && _touchEffect != null)
                _view.Touch += OnTouch;
        }

        protected override void OnDetached()
        {
            if (_view != null && _touchEffect != null)
                _view.Touch -= OnTouch;
        }

        private void OnTouch(object sender, Android.Views.View.TouchEventArgs args)
        {
            MotionEvent motion = args.Event;
            // ActionIndex names the pointer that caused a Down, PointerDown, Up or PointerUp. Move
            // events carry every pointer and are handled one by one below.
            int pointer = motion.ActionIndex;
            long id = motion.GetPointerId(pointer);
            float x = motion.GetX(pointer), y = motion.GetY(pointer);
            var location = new Point(_view.Context.FromPixels(x), _view.Context.FromPixels(y));
            // The inside test compares raw pixels with Width and Height, which are also in pixels.
            // Only the reported location is converted with FromPixels.
            bool inside = x >= 0 && y >= 0 && x <= _view.Width && y <= _view.Height;

            switch (motion.ActionMasked)
            {
                case MotionEventActions.Down:
                case MotionEventActions.PointerDown:
                    _isInside = true;
                    // Keeps the parents from taking over the touch while it is captured.
                    if (_touchEffect.Capture)
                        _view.Parent?.RequestDisallowInterceptTouchEvent(true);
                    Send(id, TouchActionType.Pressed, location, true);
                    break;
                case MotionEventActions.Move:
                    for (int i = 0; i < motion.PointerCount; i++)
                    {
                        float moveX = motion.GetX(i), moveY = motion.GetY(i);
                        var at = new Point(_view.Context.FromPixels(moveX), _view.Context.FromPixels(moveY));
                        bool isInside = moveX >= 0 && moveY >= 0 && moveX <= _view.Width && moveY <= _view.Height;
                        // Without Capture, a change of side sends one Entered or Exited before any
                        // Moved, and moves outside the view are dropped.
                        if (!_touchEffect.Capture && isInside != _isInside)
                            Send(motion.GetPointerId(i), isInside ? TouchActionType.Entered : TouchActionType.Exited, at, true);
                        _isInside = isInside;
                        if (_touchEffect.Capture || isInside)
                            Send(motion.GetPointerId(i), TouchActionType.Moved, at, true);
                    }
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.PointerUp:
                    // Without Capture, a release outside the view is not reported.
                    if (_touchEffect.Capture || inside)
                        Send(id, TouchActionType.Released, location, false);
                    break;
                case MotionEventActions.Cancel:
                    Send(id, TouchActionType.Cancelled, location, false);
                    break;
            }
            // Marking every event handled keeps the rest of the gesture coming to this view.
            args.Handled = true;
        }

        private void Send(long id, TouchActionType type, Point location, bool isInContact)
        {
            _touchEffect.OnTouchAction(Element, new TouchActionEventArgs(id, type, location, isInContact));
        }
    }
}
