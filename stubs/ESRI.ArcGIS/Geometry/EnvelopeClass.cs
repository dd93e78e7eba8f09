// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geometry), written for this project: the envelope
// coclass. A new envelope is empty (NaN sides); setting a side past the opposite one swaps them,
// and setting Width or Height keeps the left and lower sides, as in the engine.
using ESRI.ArcGIS.esriSystem;
using NtsEnvelope = NetTopologySuite.Geometries.Envelope;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.Geometry
{
    /// <summary>
    /// The engine's IEnvelope also has Z and M extents, Union, Intersect, Offset and QueryCoords,
    /// which this stub does not define.
    /// </summary>
    public class EnvelopeClass : GeometryBase, IEnvelope
    {
        private double xMin = double.NaN, yMin = double.NaN, xMax = double.NaN, yMax = double.NaN;

        public double XMin { get => xMin; set { if (value > xMax) { xMin = xMax; xMax = value; } else xMin = value; } }
        public double YMin { get => yMin; set { if (value > yMax) { yMin = yMax; yMax = value; } else yMin = value; } }
        public double XMax { get => xMax; set { if (value < xMin) { xMax = xMin; xMin = value; } else xMax = value; } }
        public double YMax { get => yMax; set { if (value < yMin) { yMax = yMin; yMin = value; } else yMax = value; } }
        public double Width { get => xMax - xMin; set => xMax = xMin + value; }
        public double Height { get => yMax - yMin; set => yMax = yMin + value; }
        public override esriGeometryType GeometryType => esriGeometryType.esriGeometryEnvelope;
        public override bool IsEmpty => double.IsNaN(xMin) || double.IsNaN(yMin) || double.IsNaN(xMax) || double.IsNaN(yMax);
        internal override int Dimension => 2;
        public override IEnvelope Envelope => (IEnvelope)Clone();

        public void PutCoords(double XMin, double YMin, double XMax, double YMax)
        {
            xMin = System.Math.Min(XMin, XMax);
            xMax = System.Math.Max(XMin, XMax);
            yMin = System.Math.Min(YMin, YMax);
            yMax = System.Math.Max(YMin, YMax);
        }

        public void CenterAt(IPoint p)
        {
            double w = Width, h = Height;
            PutCoords(p.X - w / 2, p.Y - h / 2, p.X + w / 2, p.Y + h / 2);
        }

        public void Expand(double dx, double dy, bool asRatio)
        {
            if (asRatio)
            {
                dx = (dx - 1) * Width / 2;
                dy = (dy - 1) * Height / 2;
            }
            PutCoords(xMin - dx, yMin - dy, xMax + dx, yMax + dy);
        }

        public override IClone Clone()
        {
            var copy = new EnvelopeClass { SpatialReference = SpatialReference };
            copy.xMin = xMin; copy.yMin = yMin; copy.xMax = xMax; copy.yMax = yMax;
            return copy;
        }

        internal override NtsGeometry ToNts() => IsEmpty ? GeometryBridge.Factory.CreatePolygon()
            : GeometryBridge.Factory.ToGeometry(new NtsEnvelope(xMin, xMax, yMin, yMax));
    }
}
