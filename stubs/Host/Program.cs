// Stand-in for the phone: starts the App, plays a script of user actions (one a line), then
// writes a screenshot of the page and prints every visible text.
//   tap X Y              tap at a screen point (pixels)
//   pick X Y N           tap the picker there and choose its item N
//   drag X1 Y1 X2 Y2     a touch drag
//   answer TEXT          the reply to the next prompt
//   shot FILE            write the screenshot now, and print the visible texts
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MARRS.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Phone phone = Phone.Start();
            Console.WriteLine($"page: {phone.Page.GetType().Name} ({phone.WidthDip:0.#} x {phone.HeightDip:0.#} units)");
            string[] script = args.Length > 0 ? File.ReadAllLines(args[0]) : new string[0];
            foreach (string line in script.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Func<int, double> number = i => double.Parse(words[i], CultureInfo.InvariantCulture);
                Console.WriteLine("> " + line);
                switch (words[0])
                {
                    case "tap": phone.Tap(number(1), number(2)); break;
                    case "pick": phone.Pick(number(1), number(2), (int)number(3)); break;
                    case "drag": phone.Drag(number(1), number(2), number(3), number(4)); break;
                    case "answer": phone.Answer(line.Substring("answer".Length).Trim()); break;
                    case "shot": Show(phone, words[1]); break;
                    default: throw new FormatException("Unknown action: " + line);
                }
            }
            Show(phone, "screen.png");
            return 0;
        }

        private static void Show(Phone phone, string file)
        {
            phone.Screenshot(file);
            Console.WriteLine("wrote " + file);
            foreach (var (text, bounds) in phone.Texts())
                Console.WriteLine($"text: {text.Replace("\n", " ")} @ {bounds.X:0} {bounds.Y:0} {bounds.Width:0}x{bounds.Height:0}");
        }
    }
}
