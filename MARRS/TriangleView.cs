/*
 * Shows a SkiaSharp canvas that, on each paint, clears itself and draws one small filled triangle,
 * centred and pointing down, in the accent blue paint.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;

using Xamarin.Forms;

namespace MARRS
{
    // Based off of SkiaSharpFormsDemos https://github.com/xamarin/SkiaSharpFormsDemos/blob/master/Touch360/Touch360/BullsEyeView.cs
    public class TriangleView : ContentView
    {
        SKCanvasView _canvasView;
        /// <summary>
        /// One path is reused across paints and emptied before each redraw.
        /// </summary>
        SKPath _trianglePath;

        SKPaint _fillPaint;


        public TriangleView()
        {
            _canvasView = new SKCanvasView();
            _trianglePath = new SKPath();

            _fillPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = AppColors.accentBlue.ToSKColor()
            };

            // All drawing happens in this handler, which runs each time the canvas repaints.
            _canvasView.PaintSurface += OnCanvasViewPaintSurface;
            Content = _canvasView;
        }
        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            SKRectI rect = info.Rect;
            canvas.Clear();

            // Scale 
            int size = 9;

            // Draw a triangle point down, as if it were pointing at the mic it represents 
            _trianglePath.Reset();
            // Coordinates are surface pixels with y growing down: with size 9 and centre (50,50)
            // the tip sits at (50,59) and the base spans (41,41) to (59,41).
            _trianglePath.MoveTo(rect.MidX, rect.MidY+size);
            _trianglePath.LineTo(rect.MidX - size, rect.MidY - size);
            _trianglePath.LineTo(rect.MidX + size, rect.MidY - size);
            _trianglePath.LineTo(rect.MidX, rect.MidY + size);
            _trianglePath.Close();

            canvas.DrawPath(_trianglePath, _fillPaint);

        }
    }
}
