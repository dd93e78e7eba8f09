// Stand-in for the host platform (KGIS.Framework.AE), written for this project: the layer of a
// .kotiles tile package. It draws nothing; it knows its file, whether that exists, and its extent
// when the package gives one: a first line "EXTENT xmin ymin xmax ymax" (plain text, invariant
// numbers) at the head of the file, a convention of this stand-in.
using System.Globalization;
using System.IO;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.AE
{
    public class KOTilesLayer : ILayer
    {
        private IEnvelope extent;

        public static KOTilesLayer CreateInstance(string path)
        {
            var layer = new KOTilesLayer { Path = path, Name = System.IO.Path.GetFileNameWithoutExtension(path) };
            if (File.Exists(path))
            {
                char[] head = new char[256];
                using (var reader = new StreamReader(path, Encoding.ASCII))
                {
                    int count = reader.Read(head, 0, head.Length);
                    string[] fields = new string(head, 0, count).Split('\r', '\n')[0].Split(' ');
                    double[] coords = new double[4];
                    bool given = fields.Length == 5 && fields[0] == "EXTENT";
                    for (int i = 0; given && i < 4; i++)
                        given = double.TryParse(fields[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out coords[i]);
                    if (given)
                    {
                        layer.extent = new EnvelopeClass();
                        layer.extent.PutCoords(coords[0], coords[1], coords[2], coords[3]);
                    }
                }
            }
            return layer;
        }

        public string Path { get; private set; }
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Valid => File.Exists(Path);
        public double MinimumScale { get; set; }
        public double MaximumScale { get; set; }
        public IEnvelope AreaOfInterest => extent;
    }
}
