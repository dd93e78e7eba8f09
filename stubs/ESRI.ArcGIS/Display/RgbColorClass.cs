// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Display), written for this project: the RGB colour and
// its coclass-interface name (new RgbColor()); it only holds its values.
namespace ESRI.ArcGIS.Display
{
    public class RgbColorClass : IRgbColor
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
    }

    public class RgbColor : RgbColorClass
    {
    }
}
