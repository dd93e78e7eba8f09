// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the enums its
// code names, with the engine's values.
namespace ESRI.ArcGIS.Geometry
{
    /// <summary>
    /// Only some of the engine's members are declared here; others, such as esriGeometryMultiPatch
    /// (9), are absent, so their numbers cast to this enum have no name.
    /// </summary>
    public enum esriGeometryType
    {
        esriGeometryNull = 0,
        esriGeometryPoint = 1,
        esriGeometryMultipoint = 2,
        esriGeometryPolyline = 3,
        esriGeometryPolygon = 4,
        esriGeometryEnvelope = 5,
        esriGeometryPath = 6,
        esriGeometryAny = 7,
        esriGeometryBag = 17,
        esriGeometryLine = 13,
        esriGeometryCircularArc = 14,
        esriGeometryRing = 11
    }

    public enum esriGeometryDimension
    {
        esriGeometryNoDimension = -1,
        esriGeometry0Dimension = 1,
        esriGeometry1Dimension = 2,
        esriGeometry2Dimension = 4
    }

    public enum esriGeometryHitPartType
    {
        esriGeometryPartNone = 0,
        esriGeometryPartVertex = 1,
        esriGeometryPartBoundary = 4
    }

    public enum esriSegmentExtension
    {
        esriNoExtension = 0,
        esriExtendTangentAtFrom = 1,
        esriExtendEmbeddedAtFrom = 2,
        esriExtendAtFrom = 3,
        esriExtendTangentAtTo = 4,
        esriExtendTangents = 5,
        esriExtendEmbeddedAtTo = 8,
        esriExtendEmbedded = 10,
        esriExtendAtTo = 12
    }
}
