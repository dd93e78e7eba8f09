/*
 * Holds Wkid, LatestWkid and wkt; a new instance has both ids at 0 and wkt null.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class SpatialReference
    {
        public int Wkid { get; set; }

        public int LatestWkid { get; set; }

        public string wkt { get; set; }
    }
}
