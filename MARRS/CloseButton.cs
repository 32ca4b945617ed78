/*
 * Draws an X-shaped close button on a SkiaSharp canvas and raises OnClick when the canvas is
 * tapped.
 */
using System;

using Xamarin.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace MARRS
{
    public class CloseButton : ContentView
    {
        private SKCanvasView _canvasView;
        private SKPaint _fillPaint;
        public event EventHandler OnClick;

        public CloseButton()
        {
            _canvasView = new SKCanvasView();
            // Line thickness comes from StrokeWidth, and the color from the app's light accent.
            _fillPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = AppColors.accentLight.ToSKColor(),
                StrokeWidth = 5,
            };
            var tgr = new TapGestureRecognizer();
            tgr.Tapped += (s, e) => {
                OnClick?.Invoke(this, EventArgs.Empty);
            };
            _canvasView.GestureRecognizers.Add(tgr);
            _canvasView.PaintSurface += OnCanvasViewPaintSurface;
            Content = _canvasView;
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            SKRectI bounds = info.Rect;

            // Clearing first keeps the previous frame from showing through on repaint.
            canvas.Clear();
            // Arm length depends on the height alone, so the X is square and spans half the height
            // whatever the width.
            float radius = bounds.Height * .25f;

            var start = new SKPoint(bounds.MidX - radius, bounds.MidY - radius);
            var end = new SKPoint(bounds.MidX + radius, bounds.MidY + radius);
            canvas.DrawLine(start, end, _fillPaint);

            start = new SKPoint(bounds.MidX + radius, bounds.MidY - radius);
            end = new SKPoint(bounds.MidX - radius, bounds.MidY + radius);
            canvas.DrawLine(start, end, _fillPaint);
        }
    }
}
