/*
 * Declares IBaseCommand, with product types and a settable hook, and IToolCommand, which adds
 * ArcGIS ICommand, ITool and a current tool.
 */
using KGIS.Framework.Utils.Enum;

namespace Elrozo.Plugin.EngineEditor
{
    public interface IBaseCommand
    {
        enumProductType AttachProductType { get; }
        enumProductType CurrentProduct { get; }
        object hook { get; set; }
    }

    public interface IToolCommand : IBaseCommand, ESRI.ArcGIS.SystemUI.ICommand, ESRI.ArcGIS.SystemUI.ITool
    {
        object CurrentTool { get; set; }
    }
}
