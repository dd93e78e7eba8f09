/*
 * Checks that GlobalConfig.Instance, pointed at a new temporary folder through the systemdrive
 * environment variable, creates KMapConfig/KMapAddIn.json with its defaults on first load. It also
 * checks that a Url of the form address@layer=name@year is split into its parts, that those parts
 * survive SaveInstance and a reload, and that a file which is not valid JSON yields the defaults
 * while the file is left as it was. Each test clears the cached instance by reflection after
 * changing the variable, so the next Instance read goes back to disk.
 */
using System;
using System.IO;
using System.Reflection;
using Elrozo.KMapSDK.Common;
using Xunit;

namespace Elrozo.Tests.KMapSDK
{
    public class GlobalConfigTests
    {
        /// <summary>
        /// Sets the private static _instance to null. Without this, Instance would return the
        /// object an earlier test loaded from another folder.
        /// </summary>
        static void ForgetLoadedInstance()
        {
            typeof(GlobalConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void Instance_WritesDefaultsThenReadsBackSavedValues()
        {
            // The Guid gives each run its own folder, so no config file from an earlier run is
            // found.
            string drive = Path.Combine(Path.GetTempPath(), "kmapsdk-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(drive);
            Environment.SetEnvironmentVariable("systemdrive", drive);
            ForgetLoadedInstance();

            var config = GlobalConfig.Instance;
            string file = Path.Combine(drive, "KMapConfig", "KMapAddIn.json");
            Assert.True(File.Exists(file));
            Assert.Equal("KMapTiles", config.LayerName);

            // The setter keeps only the text before the first @ as Url, puts "Foo" into LayerName
            // and "2019" into both FWYear and CurrentYear, as the next four assertions show.
            config.Url = "http://tiles.test/wmts@layer=Foo@2019";
            Assert.Equal("http://tiles.test/wmts", config.Url);
            Assert.Equal("Foo", config.LayerName);
            Assert.Equal("2019", config.FWYear);
            Assert.Equal("2019", config.CurrentYear);
            GlobalConfig.SaveInstance();

            ForgetLoadedInstance();
            var reloaded = GlobalConfig.Instance;
            // A different object proves the values below were read from the saved file, not kept
            // in memory.
            Assert.NotSame(config, reloaded);
            Assert.Equal("http://tiles.test/wmts", reloaded.Url);
            Assert.Equal("Foo", reloaded.LayerName);
            Assert.Equal("2019", reloaded.FWYear);

            // An empty Url does not stay empty; the setter puts the default address back.
            reloaded.Url = "";
            Assert.Equal("http://tiles.example:20012/kmapserver/arcgis/wmts", reloaded.Url);
        }

        [Fact]
        public void Instance_UsesTheDefaultsWhenTheFileIsNotJsonAndLeavesTheFileAlone()
        {
            string drive = Path.Combine(Path.GetTempPath(), "kmapsdk-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(drive, "KMapConfig", "KMapAddIn.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A truncated JSON text; the assertion at the end checks it is still the same after
            // loading, so a bad file is never overwritten with the defaults.
            File.WriteAllText(file, "{ \"Url\": ");
            Environment.SetEnvironmentVariable("systemdrive", drive);
            ForgetLoadedInstance();

            Assert.Equal("KMapTiles", GlobalConfig.Instance.LayerName);
            Assert.Equal("{ \"Url\": ", File.ReadAllText(file));
        }
    }
}
