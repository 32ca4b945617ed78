// Stand-in for the phone: it does what MainActivity and the Android renderers do, headless. It
// installs the platform services, loads App.Typeface, starts the real App at the display given by
// MARRS_DISPLAY, plays user actions on it and draws a plain screenshot of the page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MARRS.Host
{
    public class Phone
    {
        private static HostPlatformServices _services;
        private static Phone _current;
        private static readonly BindablePropertyKey IsFocusedKey = (BindablePropertyKey)typeof(VisualElement)
            .GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);

        private readonly HashSet<Picker> _watchedPickers = new HashSet<Picker>();
        private readonly Queue<string> _answers = new Queue<string>();
        private Picker _openPicker;

        public App App { get; }
        public Page Page => App.MainPage;
        public double Density { get; }
        public double WidthDip { get; }
        public double HeightDip { get; }

        /// <summary>Every alert and prompt shown, as "title: message".</summary>
        public List<string> Dialogs { get; } = new List<string>();

        private Phone()
        {
            DisplayInfo display = DeviceDisplay.MainDisplayInfo;
            Density = display.Density;
            WidthDip = display.Width / display.Density;
            HeightDip = display.Height / display.Density;
            Device.Info = new HostDeviceInfo(display.Width, display.Height, display.Density);
            Device.SetIdiom(Math.Min(WidthDip, HeightDip) > 720 ? TargetIdiom.Tablet : TargetIdiom.Phone);
            _current = this;
            // The app's local data folder exists on a phone.
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

            // As MainActivity: the typeface is read from the font file's data, then the App starts.
            using (SKTypeface system = SKTypeface.FromFamilyName("DejaVu Sans"))
            using (SKStreamAsset stream = system.OpenStream())
            {
                var memStream = new MemoryStream();
                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, buffer.Length);
                memStream.Write(buffer, 0, buffer.Length);
                memStream.Position = 0;
                App.Typeface = SKTypeface.FromStream(memStream);
            }
            App = new App();
            Relayout();
        }

        /// <summary>
        /// Starts the App on a display, WIDTHxHEIGHT@DENSITY as MARRS_DISPLAY takes it.
        /// </summary>
        public static Phone Start(string display = null)
        {
            if (display != null)
                Environment.SetEnvironmentVariable("MARRS_DISPLAY", display);
            InstallPlatform();
            return new Phone();
        }

        private static void InstallPlatform()
        {
            if (_services != null)
                return;
            _services = new HostPlatformServices();
            Device.PlatformServices = _services;
            DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
            // Every alert is accepted at once and recorded, where a phone would show a dialog and
            // wait for the user's choice.
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName, (page, args) =>
            {
                _current.Dialogs.Add(args.Title + ": " + args.Message);
                Console.WriteLine("alert: " + args.Title + ": " + args.Message);
                args.SetResult(true);
            });
            // A prompt gets the next text queued by Answer, or null when none is queued, which
            // DisplayPromptAsync treats as cancelled; no dialog is shown.
            MessagingCenter.Subscribe<Page, PromptArguments>(typeof(Phone), Page.PromptSignalName, (page, args) =>
            {
                string answer = _current._answers.Count > 0 ? _current._answers.Dequeue() : null;
                _current.Dialogs.Add(args.Title + ": " + args.Message);
                Console.WriteLine("prompt: " + args.Title + ": " + args.Message + " -> " + (answer ?? "(cancelled)"));
                args.SetResult(answer);
            });
        }

        #region layout
        private static IEnumerable<Element> Children(Element element)
        {
            return ((IElementController)element).LogicalChildren;
        }

        private static IEnumerable<Element> Tree(Element element)
        {
            yield return element;
            foreach (Element child in Children(element))
                foreach (Element descendant in Tree(child))
                    yield return descendant;
        }

        /// <summary>
        /// Enables every element as its renderer would, then lays the page out at the display
        /// size; canvases repaint as their size is allocated, and the app repaints them on change.
        /// </summary>
        public void Relayout()
        {
            // Elements get IsPlatformEnabled here, as the Android renderers set it when they are
            // created for them.
            for (int pass = 0; pass < 2; pass++)
            {
                _services.RunPending();
                foreach (Element element in Tree(Page).ToList())
                {
                    if (element is VisualElement visual)
                        ((IVisualElementController)visual).IsPlatformEnabled = true;
                    if (element is Picker picker && _watchedPickers.Add(picker))
                        picker.FocusChangeRequested += OnFocusChangeRequested;
                }
                Page.Layout(new Rectangle(0, 0, WidthDip, HeightDip));
                foreach (Element element in Tree(Page).ToList())
                {
                    if (element is Layout layout)
                        layout.ForceLayout();
                    else if (element is Page page)
                        page.ForceLayout();
                }
            }
        }

        private void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs args)
        {
            var picker = (Picker)sender;
            // The focus request is granted and IsFocused is set directly; no picker dialog opens,
            // so Pick chooses the item itself.
            args.Result = true;
            _openPicker = args.Focus ? picker : null;
            picker.SetValueFromRenderer(IsFocusedKey, args.Focus);
        }

        /// <summary>The element's place on the screen, in pixels.</summary>
        public Rectangle ScreenBounds(VisualElement element)
        {
            double x = 0, y = 0;
            // Only each ancestor's Bounds are summed, so translation, scale and scrolling, which
            // the platform renderers apply, do not shift the result.
            for (Element e = element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is VisualElement visual)
                {
                    x += visual.Bounds.X;
                    y += visual.Bounds.Y;
                }
            }
            return new Rectangle(x * Density, y * Density, element.Width * Density, element.Height * Density);
        }

        private static bool IsShown(VisualElement element)
        {
            for (Element e = element; e != null; e = e.Parent)
                if (e is VisualElement visual && !visual.IsVisible)
                    return false;
            return true;
        }

        /// <summary>
        /// The deepest visible element at a screen point that passes the test, topmost first.
        /// </summary>
        private VisualElement Find(Element element, Point point, Func<VisualElement, bool> test)
        {
            if (element is VisualElement visual && (!visual.IsVisible || (!(element is Page) && !ScreenBounds(visual).Contains(point))))
                return null;
            foreach (Element child in Children(element).Reverse())
            {
                VisualElement found = Find(child, point, test);
                if (found != null)
                    return found;
            }
            return element is VisualElement self && test(self) ? self : null;
        }
        #endregion

        #region user actions (screen pixels)
        public void Tap(double x, double y)
        {
            var view = (View)Find(Page, new Point(x, y), e => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            if (view == null)
                throw new InvalidOperationException($"Nothing to tap at {x} {y}.");
            foreach (TapGestureRecognizer recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                recognizer.SendTapped(view);
            Relayout();
        }

        /// <summary>
        /// Taps a picker and chooses item N in the dialog that opens.
        /// </summary>
        public void Pick(double x, double y, int item)
        {
            _openPicker = null;
            Tap(x, y);
            Picker picker = _openPicker ?? throw new InvalidOperationException($"No picker opened at {x} {y}.");
            // The item is set straight on SelectedIndex and focus is dropped, where on Android the
            // renderer would take the choice from its dialog.
            picker.SelectedIndex = item;
            picker.SetValueFromRenderer(IsFocusedKey, false);
            _openPicker = null;
            Relayout();
        }

        /// <summary>
        /// A touch drag: through the TouchEffect of the element there, or along a slider.
        /// </summary>
        public void Drag(double x1, double y1, double x2, double y2)
        {
            VisualElement target = Find(Page, new Point(x1, y1), e => e is Slider || e.Effects.OfType<TouchEffect>().Any());
            if (target is Slider slider)
            {
                Rectangle bounds = ScreenBounds(slider);
                // A slider jumps once to the value at the drag's end point, clamped to its range,
                // rather than following the finger.
                double share = Math.Max(0, Math.Min(1, (x2 - bounds.X) / bounds.Width));
                slider.Value = slider.Minimum + share * (slider.Maximum - slider.Minimum);
            }
            else if (target != null)
            {
                TouchEffect touch = target.Effects.OfType<TouchEffect>().First();
                Rectangle bounds = ScreenBounds(target);
                Func<double, double, Point> local = (x, y) => new Point((x - bounds.X) / Density, (y - bounds.Y) / Density);
                touch.OnTouchAction(target, new TouchActionEventArgs(1, TouchActionType.Pressed, local(x1, y1), true));
                // The move is sent as ten even steps between the two points, not as the stream of
                // touch events a screen would give.
                for (int step = 1; step <= 10; step++)
                    touch.OnTouchAction(target, new TouchActionEventArgs(1, TouchActionType.Moved,
                        local(x1 + (x2 - x1) * step / 10, y1 + (y2 - y1) * step / 10), true));
                touch.OnTouchAction(target, new TouchActionEventArgs(1, TouchActionType.Released, local(x2, y2), false));
            }
            else
            {
                throw new InvalidOperationException($"Nothing to drag at {x1} {y1}.");
            }
            Relayout();
        }

        /// <summary>The reply to the next prompt.</summary>
        public void Answer(string text) => _answers.Enqueue(text);
        #endregion

        #region user actions on elements (their centre)
        public void Tap(VisualElement element)
        {
            Rectangle bounds = ScreenBounds(element);
            Tap(bounds.Center.X, bounds.Center.Y);
        }

        public void Pick(VisualElement picker, int item)
        {
            Rectangle bounds = ScreenBounds(picker);
            Pick(bounds.Center.X, bounds.Center.Y, item);
        }

        public void Drag(VisualElement element, Point from, Point to)
        {
            Rectangle bounds = ScreenBounds(element);
            Drag(bounds.X + from.X * Density, bounds.Y + from.Y * Density, bounds.X + to.X * Density, bounds.Y + to.Y * Density);
        }
        #endregion

        #region what the screen shows
        /// <summary>Every visible text with its place on the screen.</summary>
        public List<(string Text, Rectangle Bounds)> Texts()
        {
            return Tree(Page).OfType<Label>()
                .Where(label => IsShown(label) && !string.IsNullOrEmpty(label.Text) && label.Width > 0)
                .Select(label => (label.Text, ScreenBounds(label)))
                .ToList();
        }

        /// <summary>
        /// A plain renderer: backgrounds, box views, label texts, sliders and the canvases'
        /// painted images, in the page's order.
        /// </summary>
        public void Screenshot(string file)
        {
            var info = new SKImageInfo((int)Math.Round(WidthDip * Density), (int)Math.Round(HeightDip * Density));
            using (var surface = SKSurface.Create(info))
            {
                surface.Canvas.Clear(Page.BackgroundColor.IsDefault ? SKColors.White : Page.BackgroundColor.ToSKColor());
                foreach (Element child in Children(Page))
                    Draw(surface.Canvas, child);
                using (SKImage image = surface.Snapshot())
                using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
                using (FileStream stream = File.Create(file))
                    data.SaveTo(stream);
            }
        }

        /// <summary>
        /// Only backgrounds, box views, label text on one unwrapped line, sliders and canvas
        /// snapshots are drawn; buttons, entries, pickers and images show at most their background
        /// colour.
        /// </summary>
        private void Draw(SKCanvas canvas, Element element)
        {
            if (!(element is VisualElement visual) || !visual.IsVisible || visual.Width <= 0 || visual.Height <= 0)
                return;
            SKRect rect = ScreenBounds(visual).ToSKRect();
            using (var paint = new SKPaint { IsAntialias = true })
            {
                float corner = visual is BoxView box ? (float)(box.CornerRadius.TopLeft * Density) : 0;
                if (!visual.BackgroundColor.IsDefault)
                {
                    paint.Color = visual.BackgroundColor.ToSKColor();
                    canvas.DrawRoundRect(rect, corner, corner, paint);
                }
                if (visual is BoxView boxView && !boxView.Color.IsDefault)
                {
                    paint.Color = boxView.Color.ToSKColor();
                    canvas.DrawRoundRect(rect, corner, corner, paint);
                }
                if (visual is Label label && !string.IsNullOrEmpty(label.Text))
                {
                    paint.Color = label.TextColor.IsDefault ? SKColors.Black : label.TextColor.ToSKColor();
                    paint.Typeface = App.Typeface;
                    paint.TextSize = (float)((label.FontSize > 0 ? label.FontSize : 14) * Density);
                    paint.TextAlign = label.HorizontalTextAlignment == TextAlignment.Center ? SKTextAlign.Center : SKTextAlign.Left;
                    float x = paint.TextAlign == SKTextAlign.Center ? rect.MidX : rect.Left;
                    canvas.Save();
                    canvas.ClipRect(rect);
                    canvas.DrawText(label.Text, x, rect.MidY + paint.TextSize / 3, paint);
                    canvas.Restore();
                }
                if (visual is Slider slider)
                {
                    double share = (slider.Value - slider.Minimum) / (slider.Maximum - slider.Minimum);
                    float thumb = rect.Left + rect.Height / 2 + (float)share * (rect.Width - rect.Height);
                    paint.StrokeWidth = (float)(2 * Density);
                    paint.Color = slider.MaximumTrackColor.ToSKColor();
                    canvas.DrawLine(rect.Left, rect.MidY, rect.Right, rect.MidY, paint);
                    paint.Color = slider.MinimumTrackColor.ToSKColor();
                    canvas.DrawLine(rect.Left, rect.MidY, thumb, rect.MidY, paint);
                    paint.Color = slider.ThumbColor.ToSKColor();
                    canvas.DrawCircle(thumb, rect.MidY, (float)(8 * Density), paint);
                }
                if (visual is SKCanvasView canvasView && canvasView.Snapshot != null)
                    canvas.DrawImage(canvasView.Snapshot, rect);
            }
            foreach (Element child in Children(element))
                Draw(canvas, child);
        }
        #endregion
    }

    internal static class RectangleExtensions
    {
        public static SKRect ToSKRect(this Rectangle rect) => new SKRect((float)rect.Left, (float)rect.Top, (float)rect.Right, (float)rect.Bottom);
    }
}
