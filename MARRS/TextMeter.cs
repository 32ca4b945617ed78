/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace MARRS
{
    public class TextMeter
    {
        public TextMeter() { }
    }
}
