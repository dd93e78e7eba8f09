// Stand-in for ArcGIS Engine (ESRI.ArcGIS.ADF.CATIDs), written for this project: the component
// category namespace, which six files import for COM registration they do not do; one type makes
// the namespace exist.
namespace ESRI.ArcGIS.ADF.CATIDs
{
    public static class ControlsCommands
    {
    }
}
