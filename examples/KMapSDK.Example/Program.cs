using System;
using Elrozo.KMapSDK.Common;

namespace KMapSDK.Example
{
    /// <summary>
    /// Loads the settings (writing the defaults on first use under %systemdrive%\KMapConfig) and
    /// prints them.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var config = GlobalConfig.Instance;
            // If systemdrive is unset, the variable gives null, which prints as empty and leaves
            // only \KMapConfig.
            Console.WriteLine("Settings file folder: " + Environment.GetEnvironmentVariable("systemdrive") + "\\KMapConfig");
            Console.WriteLine("Url:        " + config.Url);
            Console.WriteLine("GroupName:  " + config.GroupName);
            Console.WriteLine("LayerName:  " + config.LayerName + " (" + config.LayerShowName + ")");
            Console.WriteLine("FWYear:     " + config.FWYear);
            Console.WriteLine("CurrentYear:" + config.CurrentYear);
            Console.WriteLine("Log path:   " + config.ConfigLogPath);
        }
    }
}
