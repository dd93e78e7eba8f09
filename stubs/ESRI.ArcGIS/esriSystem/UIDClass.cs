// Stand-in for ArcGIS Engine (ESRI.ArcGIS.esriSystem), written for this project: the UID (it only
// holds its value) and the unit converter (linear units through metres; a decimal degree counts
// as the arc on the equator of the WGS 84 ellipsoid, unknown units as metres).
using System;

namespace ESRI.ArcGIS.esriSystem
{
    public class UIDClass : IUID
    {
        public object Value { get; set; }
    }

    public class UnitConverterClass : IUnitConverter
    {
        public double ConvertUnits(double dValue, esriUnits inUnits, esriUnits outUnits) => dValue * Metres(inUnits) / Metres(outUnits);

        private static double Metres(esriUnits units)
        {
            switch (units)
            {
                case esriUnits.esriInches: return 0.0254;
                case esriUnits.esriPoints: return 0.0254 / 72;
                case esriUnits.esriFeet: return 0.3048;
                case esriUnits.esriYards: return 0.9144;
                case esriUnits.esriMiles: return 1609.344;
                case esriUnits.esriNauticalMiles: return 1852;
                case esriUnits.esriMillimeters: return 0.001;
                case esriUnits.esriCentimeters: return 0.01;
                case esriUnits.esriKilometers: return 1000;
                case esriUnits.esriDecimeters: return 0.1;
                case esriUnits.esriDecimalDegrees: return Math.PI / 180 * 6378137;
                default: return 1;
            }
        }
    }
}
