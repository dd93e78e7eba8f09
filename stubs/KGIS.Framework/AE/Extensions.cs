// Stand-in for the host platform (KGIS.Framework.AE.ExtensionMethod), written for this project:
// the hook's custom property (the layer-tree node clicked) and the ellipsoidal area.
using System;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.AE.ExtensionMethod
{
    public static class AEExtensions
    {
        public static object GetCustomProperty(this IHookHelper hookHelper)
        {
            return (hookHelper?.Hook as IMapControl3)?.CustomProperty;
        }

        public static double GetEllipseArea(this IGeometry geometry) => throw new NotImplementedException("stage 2");
    }
}
