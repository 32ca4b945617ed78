// Stand-in for Uniforms.Misc (text measuring): the size of a text at a font size, measured with
// SkiaSharp and wrapped at the given width, in the same units as the font size.
using System;
using System.Collections.Generic;
using SkiaSharp;
using Xamarin.Forms;

namespace Uniforms.Misc
{
    public static class TextUtils
    {
        public static Size GetTextSize(string text, double width, double fontSize, string fontName = null)
        {
            using (var paint = new SKPaint { TextSize = (float)fontSize, Typeface = fontName == null ? null : SKTypeface.FromFamilyName(fontName) })
            {
                var lines = new List<string>();
                foreach (string paragraph in (text ?? "").Split('\n'))
                {
                    string line = "";
                    foreach (string word in paragraph.Split(' '))
                    {
                        string candidate = line.Length == 0 ? word : line + " " + word;
                        if (line.Length > 0 && paint.MeasureText(candidate) > width)
                        {
                            lines.Add(line);
                            line = word;
                        }
                        else
                        {
                            line = candidate;
                        }
                    }
                    lines.Add(line);
                }
                double widest = 0;
                foreach (string line in lines)
                    widest = Math.Max(widest, paint.MeasureText(line));
                return new Size(Math.Ceiling(widest), Math.Ceiling(paint.FontSpacing * lines.Count));
            }
        }
    }
}
