/*
 * Draws a tappable rectangle with SkiaSharp, showing a minus bar, or a plus when the label
 * contains "+". While active, a tap raises Clicked, fills the rectangle and darkens the sign, and
 * an 80 ms one-shot timer restores the outline and accent color. IsActive recolors both paints and
 * redraws; taps while inactive are ignored.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MARRS
{
    public class CustomTriggerButton : ContentView
    {
        SKCanvasView _canvasView;
        SKPaint _strokePaint;
        SKPaint _textPaint;
        string _label;
        public event EventHandler Clicked;
        private bool _isActive = true;

        public CustomTriggerButton(string text)
        {
            _label = text;

            _canvasView = new SKCanvasView();

            _strokePaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = AppColors.accentBlue.ToSKColor(),
                StrokeWidth = 20 / 5,
            };

            // Despite its name, this paint strokes the sign's bars; no text is drawn.
            _textPaint = new SKPaint
            {
                Color = AppColors.accentBlue.ToSKColor(),
                Typeface = SKTypeface.FromFamilyName("sans-serif"),
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                StrokeWidth = 20 / 5,
            };

            TapGestureRecognizer r = new TapGestureRecognizer();
            r.Tapped += (s, e) =>
            {
                if (_isActive)
                {
                    // Invoke the Clicked event
                    Clicked?.Invoke(this, EventArgs.Empty);

                    // Change the colors to indicate an active state
                    _strokePaint.Style = SKPaintStyle.StrokeAndFill;
                    _textPaint.Color = AppColors.accentDark.ToSKColor();

                    // Redraw the circle and label
                    Redraw();

                    // Start a timer to revert the colors after a short duration
                    Device.StartTimer(TimeSpan.FromMilliseconds(80), () =>
                    {
                        // The timer restores the active look, since it only starts from a tap made
                        // while active.
                        _strokePaint.Style = SKPaintStyle.Stroke;
                        _textPaint.Color = AppColors.accentBlue.ToSKColor();

                        // Redraw the circle and label
                        Redraw();

                        return false; // Stop the timer
                    });
                }
            };
            _canvasView.GestureRecognizers.Add(r);

            _canvasView.PaintSurface += OnCanvasViewPaintSurface;
            this.Content = _canvasView;
        }

        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // Top and bottom insets follow the height, the sides the width, so the rectangle stays
            // centred on any surface.
            float bottomMargin = info.Height * 0.1F;
            float sideMargin = info.Width * 0.1F;

            SKRect rect = new SKRect(sideMargin, bottomMargin,
                info.Width - sideMargin, info.Height - bottomMargin);

            // Clearing first stops earlier frames, such as the filled tap state, from showing
            // through.
            canvas.Clear();
            canvas.DrawRect(rect, _strokePaint);


            // The bar inset is 30% of the rectangle's height at both ends of both bars. For a
            // 100×60 rectangle, the inset is 18, so the horizontal bar is 64 long and the vertical
            // bar 24.
            float lineLength = rect.Height * 0.3f;
            float leftX = rect.Left + lineLength;
            float rightX = rect.Right - lineLength;
            float topY = rect.Top + lineLength;
            float bottomY = rect.Bottom - lineLength;
            // Draw the lines
            canvas.DrawLine(leftX, rect.MidY, rightX, rect.MidY, _textPaint);
            // Only whether the label contains "+" matters; the label is otherwise unused.
            if (_label.Contains("+"))
            {
                canvas.DrawLine(rect.MidX, topY, rect.MidX, bottomY, _textPaint);
            }
        }

        private void Redraw()
        {
            // All drawing goes through OnCanvasViewPaintSurface, because invalidating the surface
            // raises PaintSurface again.
            _canvasView.InvalidateSurface();
        }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                // Both paints change color here, while taps change only the stroke style and text
                // color, so the dim color persists until reactivated.
                _strokePaint.Color = _isActive ? AppColors.accentBlue.ToSKColor() : AppColors.gridDark.ToSKColor();
                _textPaint.Color = _isActive ? AppColors.accentBlue.ToSKColor() : AppColors.gridDark.ToSKColor();
                Redraw();
            }
        }
    }
}
