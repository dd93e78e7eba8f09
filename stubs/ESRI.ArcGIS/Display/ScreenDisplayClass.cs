// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Display), written for this project: a view's screen
// display and its transformation between the window's pixels (96 dpi, y downwards) and map
// coordinates, computed from the device frame and the visible bounds (centre and map units per
// pixel). Drawing goes straight onto the window the display belongs to, if it has one.
using System;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public class ScreenDisplayClass : IScreenDisplay
    {
        private ISymbol symbol;

        internal DisplayTransformationClass Transformation { get; } = new DisplayTransformationClass();
        internal Control Window { get; set; }

        public IDisplayTransformation DisplayTransformation => Transformation;
        public int hWnd => Window != null && Window.IsHandleCreated ? Window.Handle.ToInt32() : 0;
        public int hDC => 0;

        public void StartDrawing(int hDC, short cacheID)
        {
        }

        public void FinishDrawing()
        {
        }

        public void SetSymbol(ISymbol sym) => symbol = sym;

        public void DrawPoint(IGeometry Point)
        {
            if (!(Point is IPoint p) || Window == null || !Window.IsHandleCreated || !Window.Visible)
                return;
            Transformation.FromMapPoint(p, out int x, out int y);
            int size = (int)Math.Max(4, (symbol as IMarkerSymbol)?.Size ?? 8);
            using (Graphics g = Window.CreateGraphics())
            using (Brush b = new SolidBrush(ToColor((symbol as IMarkerSymbol)?.Color, Color.Red)))
                g.FillRectangle(b, x - size / 2, y - size / 2, size, size);
        }

        public void UpdateWindow() => Window?.Update();

        internal static Color ToColor(IColor color, Color fallback)
        {
            return color is IRgbColor c ? Color.FromArgb(c.Red & 255, c.Green & 255, c.Blue & 255) : fallback;
        }
    }

    public class DisplayTransformationClass : IDisplayTransformation
    {
        private int width = 800, height = 600;
        private double centerX, centerY, resolution = 1;

        // Raised when the visible bounds or the device frame change.
        internal event Action Changed;

        internal ISpatialReference SpatialReference { get; set; }
        internal double Resolution => resolution;
        internal int Width => width;
        internal int Height => height;

        public tagRECT DeviceFrame => new tagRECT { left = 0, top = 0, right = width, bottom = height };

        // Setting fits the whole envelope into the device frame (the wider ratio wins), centred.
        public IEnvelope VisibleBounds
        {
            get
            {
                return new EnvelopeClass
                {
                    XMin = centerX - resolution * width / 2, XMax = centerX + resolution * width / 2,
                    YMin = centerY - resolution * height / 2, YMax = centerY + resolution * height / 2,
                    SpatialReference = SpatialReference
                };
            }
            set
            {
                if (value == null || double.IsNaN(value.XMin) || double.IsNaN(value.YMin))
                    return;
                double res = Math.Max((value.XMax - value.XMin) / width, (value.YMax - value.YMin) / height);
                if (res > 0 && !double.IsInfinity(res))
                    resolution = res;
                centerX = (value.XMin + value.XMax) / 2;
                centerY = (value.YMin + value.YMax) / 2;
                Changed?.Invoke();
            }
        }

        public IPoint ToMapPoint(int x, int y)
        {
            return new PointClass
            {
                X = centerX + (x - width / 2.0) * resolution,
                Y = centerY - (y - height / 2.0) * resolution,
                SpatialReference = SpatialReference
            };
        }

        public void FromMapPoint(IPoint mapPoint, out int x, out int y)
        {
            x = (int)Math.Round((mapPoint.X - centerX) / resolution + width / 2.0);
            y = (int)Math.Round(height / 2.0 - (mapPoint.Y - centerY) / resolution);
        }

        internal PointF ToPixel(double x, double y)
        {
            return new PointF((float)((x - centerX) / resolution + width / 2.0), (float)(height / 2.0 - (y - centerY) / resolution));
        }

        // A new window size keeps the centre and the map units per pixel.
        internal void SetDeviceSize(int w, int h)
        {
            if (w <= 0 || h <= 0 || (w == width && h == height))
                return;
            width = w;
            height = h;
            Changed?.Invoke();
        }
    }
}
