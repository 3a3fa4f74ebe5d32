using System;
using System.Globalization;

namespace TwoSided.Tools
{
    /// <summary>
    /// Small helpers shared by the collections.
    /// </summary>
    public class Utils
    {
        public Utils()
        {
        }

        /// <summary>
        /// True when the whole string parses as a number (invariant culture), so ".001" counts and ".r00" does not.
        /// </summary>
        public static bool IsNumeric(string aValue)
        {
            double aNumber;
            return double.TryParse(aValue, NumberStyles.Any, CultureInfo.InvariantCulture, out aNumber);
        }
    }
}
