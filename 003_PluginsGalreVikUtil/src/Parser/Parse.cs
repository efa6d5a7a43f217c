using System.Globalization;

namespace Plugins.GalreVik.Util.Parser
{
    /// <summary>
    /// Numbers as text independent of the machine's culture: written with '.', read with '.' or
    /// ',' as decimal separator.
    /// </summary>
    public static class Parse
    {
        public static string ToString(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToString(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a finite decimal number like "2.5", "2,5", "-0.2" or " 3 "; false for anything else
        /// (empty text, letters, thousands separators, NaN, infinity).
        /// </summary>
        public static bool TryParse(string text, out float value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            if (!float.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var parsed)
                || float.IsNaN(parsed) || float.IsInfinity(parsed))
            {
                return false;
            }

            value = parsed;
            return true;
        }
    }
}
