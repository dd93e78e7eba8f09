// Stand-in for the host platform (KGIS.Framework.Utils[.ExtensionMethod]), written for this
// project: the value conversion extension methods.
using System;

namespace KGIS.Framework.Utils
{
    public static class StringExtension
    {
        public static double ToDouble(this string value) => throw new NotImplementedException("stage 2");
    }
}

namespace KGIS.Framework.Utils.ExtensionMethod
{
    public static class ValueExtension
    {
        public static double ToDouble(this double value) => throw new NotImplementedException("stage 2");
        public static double ToDouble(this double value, int digits) => throw new NotImplementedException("stage 2");
        public static decimal ToDecimal(this double value) => throw new NotImplementedException("stage 2");
        public static string ToTrim(this object value) => throw new NotImplementedException("stage 2");
    }
}
