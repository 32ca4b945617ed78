/*
 * Draws a three-line menu icon on a SkiaSharp canvas and raises OnClick when the canvas is tapped.
 * The lines are sized from the canvas height each time it is painted, so the icon scales with the
 * view.
 */
using System;
using Xamarin.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace MARRS
{
    public class HamburgerButton : ContentView
    {
        SKCanvasView _canvasView;
        SKPaint _fillPaint;
        
        public event EventHandler OnClick;

        public HamburgerButton()
        {
            _canvasView = new SKCanvasView();
            // The paint's stroke width sets how thick DrawLine makes each bar.
            _fillPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = AppColors.accentLight.ToSKColor(),
                StrokeWidth = 3
            };  
            
            var tap = new TapGestureRecognizer();
            tap.Tapped += delegate (object sender, EventArgs e)
            {
                // Raised with the button itself as sender; nothing happens if no handler is
                // attached.
                OnClick?.Invoke(this, EventArgs.Empty);
            };
            _canvasView.GestureRecognizers.Add(tap);
            
            _canvasView.PaintSurface += OnCanvasViewPaintSurface;

            Content = _canvasView;
        }

        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            SKRectI rect = info.Rect;

            // Clearing first wipes out the previous frame, so a redraw at a new size leaves no old
            // lines behind.
            canvas.Clear();

            // lineLength is half a bar's width. On a canvas 100 pixels tall, each bar runs 50
            // pixels wide around the center, and the bars sit at y = 32, 50 and 68.
            float lineLength = rect.Height * 0.25f;
            float lineOffset = rect.Height * 0.18f;

            SKPoint start;
            SKPoint end;

            start = new SKPoint(rect.MidX - lineLength, rect.MidY);
            end = new SKPoint(rect.MidX + lineLength, rect.MidY);
            canvas.DrawLine(start, end, _fillPaint);

            start = new SKPoint(rect.MidX - lineLength, rect.MidY - lineOffset);
            end = new SKPoint(rect.MidX + lineLength, rect.MidY - lineOffset);
            canvas.DrawLine(start, end, _fillPaint);

            start = new SKPoint(rect.MidX - lineLength, rect.MidY + lineOffset);
            end = new SKPoint(rect.MidX + lineLength, rect.MidY + lineOffset);
            canvas.DrawLine(start, end, _fillPaint);
        }
    }
}
