/*
 * Uses the same endpoint, vertex and edge flags that OnCreate writes, so the command reads as
 * checked right after creation, and clearing it sets the environment to None.
 */
using ESRI.ArcGIS.Controls;
using KGIS.Framework.EngineEditor;

namespace Elrozo.Plugin.EngineEditor.Commands
{
    public class OpenSnapCmd: BaseSnapCmd
    {
        public override ESRI.ArcGIS.Controls.esriSnappingType SnappingType
        {
            get
            {
                return ESRI.ArcGIS.Controls.esriSnappingType.esriSnappingTypeEndpoint 
                    | esriSnappingType.esriSnappingTypeVertex 
                    | esriSnappingType.esriSnappingTypeEdge;
            }
        }
    }
}
