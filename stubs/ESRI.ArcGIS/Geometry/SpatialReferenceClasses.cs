// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: spatial references
// (projected, geographic, unknown) held as the WKT of a .prj file. They carry no projection engine:
// IGeometry.Project only moves geometries to the same or to an unknown system.
using System;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.Geometry
{
    public abstract class SpatialReferenceBase : ISpatialReference, IESRISpatialReferenceGEN
    {
        private readonly double domainMin, domainResolution;

        internal SpatialReferenceBase(string wkt, string name, double domainMin, double domainResolution)
        {
            Wkt = wkt;
            Name = name;
            this.domainMin = domainMin;
            this.domainResolution = domainResolution;
        }

        internal string Wkt { get; }
        public string Name { get; }

        // The engine's default XY domain: 2^53 steps of the XY resolution from its lower left.
        public void GetDomain(out double XMin, out double XMax, out double YMin, out double YMax)
        {
            XMin = YMin = domainMin;
            XMax = YMax = domainMin + Math.Pow(2, 53) * domainResolution;
        }

        public void ExportToESRISpatialReference(out string buffer, out int bytes)
        {
            buffer = Wkt;
            bytes = Wkt.Length;
        }

        // The XY tolerance the engine gives such a system by default.
        internal virtual double Tolerance => 0.001;

        protected static string NameIn(string wkt) => Regex.Match(wkt, "\"([^\"]*)\"").Groups[1].Value;

        // Same system (same name or WKT), or one side unknown: coordinates stay as they are.
        internal static bool SameOrUnknown(ISpatialReference a, ISpatialReference b)
        {
            string wktA = GeometryBridge.WktOf(a), wktB = GeometryBridge.WktOf(b);
            return wktA == "" || wktB == "" || a.Name == b.Name || Regex.Replace(wktA, @"\s", "") == Regex.Replace(wktB, @"\s", "");
        }
    }

    public class ProjectedCoordinateSystemClass : SpatialReferenceBase, IProjectedCoordinateSystem
    {
        internal ProjectedCoordinateSystemClass(string wkt) : base(wkt, NameIn(wkt), -450359962737.0496, 0.0001)
        {
        }
    }

    public class GeographicCoordinateSystemClass : SpatialReferenceBase, IGeographicCoordinateSystem
    {
        internal GeographicCoordinateSystemClass(string wkt) : base(wkt, NameIn(wkt), -400, 1e-9)
        {
        }

        internal override double Tolerance => 8.983152841195215e-9;
    }

    public class UnknownCoordinateSystemClass : SpatialReferenceBase, IUnknownCoordinateSystem
    {
        public UnknownCoordinateSystemClass() : base("", "Unknown", -450359962737.0496, 0.0001)
        {
        }
    }
}
