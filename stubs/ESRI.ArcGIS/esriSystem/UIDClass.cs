// Stand-in for ArcGIS Engine (ESRI.ArcGIS.esriSystem), written for this project: the UID (it only
// holds its value) and the unit converter.
using System;

namespace ESRI.ArcGIS.esriSystem
{
    public class UIDClass : IUID
    {
        public object Value { get; set; }
    }

    public class UnitConverterClass : IUnitConverter
    {
        public double ConvertUnits(double dValue, esriUnits inUnits, esriUnits outUnits) => throw new NotImplementedException("stage 2");
    }
}
