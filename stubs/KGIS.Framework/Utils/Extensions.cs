// Stand-in for the host platform (KGIS.Framework.Utils[.ExtensionMethod]), written for this
// project: the value conversion extension methods. Rounding goes through decimal, half away from
// zero, so 2.675 rounds to 2.68 as a person expects.
using System;
using System.Globalization;

namespace KGIS.Framework.Utils
{
    public static class StringExtension
    {
        // Text that is not a number gives 0.
        public static double ToDouble(this string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }
    }
}

namespace KGIS.Framework.Utils.ExtensionMethod
{
    public static class ValueExtension
    {
        public static double ToDouble(this double value)
        {
            return value;
        }

        public static double ToDouble(this double value, int digits)
        {
            return (double)Math.Round((decimal)value, digits, MidpointRounding.AwayFromZero);
        }

        public static decimal ToDecimal(this double value)
        {
            return (decimal)value;
        }

        // null gives the empty string.
        public static string ToTrim(this object value)
        {
            return value == null ? string.Empty : value.ToString().Trim();
        }
    }
}
