using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using KGIS.Framework.Utils;

namespace Elrozo.Plugin.EngineEditor.helper
{
    /// <summary>
    /// The area-update config file (path from SysAppPath.GetAreaUpdateConfigPath()) names, per
    /// layer (the feature class's dataset name), the field that holds a parcel's area, which the
    /// tools recompute when they change a shape:
    /// <code>
    /// &lt;AreaUpdate&gt;
    ///   &lt;Layer Name="DLTBBG" AreaField="TBMJ" /&gt;
    /// &lt;/AreaUpdate&gt;
    /// </code>
    /// Names are compared without regard to case.
    /// </summary>
    public static class AreaConfigHelper
    {
        public static string GetAreaPropertyByLayerName(string layerName)
        {
            string path = SysAppPath.GetAreaUpdateConfigPath();
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path) || string.IsNullOrWhiteSpace(layerName))
                return string.Empty;
            XElement layer = XDocument.Load(path).Root.Elements("Layer")
                .FirstOrDefault(e => string.Equals((string)e.Attribute("Name"), layerName, StringComparison.OrdinalIgnoreCase));
            return (string)layer?.Attribute("AreaField") ?? string.Empty;
        }
    }
}
