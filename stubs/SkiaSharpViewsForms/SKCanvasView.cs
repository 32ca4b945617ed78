// Stand-in for SkiaSharp.Views.Forms (the SkiaSharp view renderer). InvalidateSurface paints for
// real: a surface of the laid-out size times Device.Info.ScalingFactor (pixels, as on a phone) is
// handed to PaintSurface, and the result is kept as Snapshot for the host's screenshot.
using System;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>The last painted frame; null until the view has a size.</summary>
        public SKImage Snapshot { get; private set; }

        public void InvalidateSurface()
        {
            double scale = Device.Info?.ScalingFactor ?? 1;
            int width = (int)Math.Round(Width * scale);
            int height = (int)Math.Round(Height * scale);
            if (width <= 0 || height <= 0)
                return;
            var info = new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
            using (var surface = SKSurface.Create(info))
            {
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                Snapshot?.Dispose();
                Snapshot = surface.Snapshot();
            }
        }

        // A renderer repaints a view whose size changed.
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }
    }

    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color)
        {
            return new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
        }
    }
}
