using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using Elrozo.PluginServiceInterface;
using KGIS.Framework.Maps;

namespace Elrozo.Plugin.EngineEditor.Common
{
    /// <summary>
    /// Reads the base imagery under an envelope: the first image of the project (ProjectInfo.ImgPath)
    /// shown in the map as a visible raster layer of the same name, placed by its world file
    /// (x.tfw / x.jgw / x.pgw, x.tifw, or x.wld beside the image; rotation is not used), that covers
    /// the envelope. Null when there is none.
    /// </summary>
    public class ImgDistinguish
    {
        public TilesImage GetImg(IEnvelope envelope)
        {
            ProjectInfo project = MapsManager.Instance.CurrProjectInfo as ProjectInfo;
            IMapService mapService = MapsManager.Instance.MapService;
            if (project == null || mapService == null || envelope == null)
                return null;
            var shown = mapService.GetAllVisibleLayerInMap<IRasterLayer>().Select(l => l.Name).ToList();
            foreach (string path in project.ImgPath.Where(p => shown.Contains(Path.GetFileName(p)) && File.Exists(p)))
            {
                double[] world = ReadWorldFile(path);
                if (world == null)
                    continue;
                double res = world[0], left = world[4] - res / 2, top = world[5] + res / 2;
                using (Bitmap image = new Bitmap(path))
                {
                    int x0 = Math.Max(0, (int)Math.Floor((envelope.XMin - left) / res));
                    int y0 = Math.Max(0, (int)Math.Floor((top - envelope.YMax) / res));
                    int x1 = Math.Min(image.Width, (int)Math.Ceiling((envelope.XMax - left) / res));
                    int y1 = Math.Min(image.Height, (int)Math.Ceiling((top - envelope.YMin) / res));
                    if (x1 <= x0 || y1 <= y0)
                        continue;
                    return new TilesImage
                    {
                        Img = image.Clone(new Rectangle(x0, y0, x1 - x0, y1 - y0), PixelFormat.Format24bppRgb),
                        Origin = new PointClass { X = left + x0 * res, Y = top - y0 * res },
                        Resolution = res
                    };
                }
            }
            return null;
        }

        private static double[] ReadWorldFile(string imagePath)
        {
            string ext = Path.GetExtension(imagePath);
            string[] candidates = ext.Length < 3 ? new string[0] : new[]
            {
                Path.ChangeExtension(imagePath, ext.Substring(0, 2) + ext.Substring(ext.Length - 1) + "w"),
                imagePath + "w",
                Path.ChangeExtension(imagePath, ".wld")
            };
            string file = candidates.FirstOrDefault(File.Exists);
            if (file == null)
                return null;
            double[] values = File.ReadAllLines(file).Where(l => l.Trim().Length > 0)
                .Select(l => double.Parse(l.Trim(), System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            return values.Length >= 6 && values[0] > 0 ? values : null;
        }
    }

    /// <summary>
    /// A piece of imagery: the pixels, the map position of their top-left corner and the size of a
    /// (square) pixel in map units. GetGrayValue averages the grey of PixelCount pixels (a square
    /// block, 9 = 3x3) centred on a point, and gives -1 for a point outside the piece.
    /// </summary>
    public class TilesImage
    {
        public Bitmap Img { get; set; }
        public IPoint Origin { get; set; }
        public double Resolution { get; set; }
        public int PixelCount { get; set; } = 1;

        public int GetGrayValue(IPoint point)
        {
            int col = (int)Math.Floor((point.X - Origin.X) / Resolution), row = (int)Math.Floor((Origin.Y - point.Y) / Resolution);
            if (col < 0 || row < 0 || col >= Img.Width || row >= Img.Height)
                return -1;
            int side = Math.Max(1, (int)Math.Sqrt(PixelCount)), sum = 0, count = 0;
            for (int x = col - side / 2; x < col - side / 2 + side; x++)
                for (int y = row - side / 2; y < row - side / 2 + side; y++)
                {
                    if (x < 0 || y < 0 || x >= Img.Width || y >= Img.Height)
                        continue;
                    Color c = Img.GetPixel(x, y);
                    sum += (int)Math.Round(0.299 * c.R + 0.587 * c.G + 0.114 * c.B);
                    count++;
                }
            return sum / count;
        }
    }
}
