using System.Collections.Generic;
using System.Drawing;
using ESRI.ArcGIS.Display;

namespace Elrozo.Plugin.EngineEditor.Common
{
    /// <summary>
    /// Small pictures of symbols for lists: a fill symbol drawn as a filled, outlined square, and
    /// cells cut out of a picture laid out as a grid.
    /// </summary>
    public class BitmapScaleHelper
    {
        public Bitmap PreViewFillSymbol(ISymbol symbol, int width, int height)
        {
            Bitmap bitmap = new Bitmap(width, height);
            IFillSymbol fill = symbol as IFillSymbol;
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                using (Brush brush = new SolidBrush(ToColor(fill?.Color, Color.White)))
                    g.FillRectangle(brush, 0, 0, width, height);
                if (fill?.Outline != null)
                {
                    int w = (int)System.Math.Max(1, fill.Outline.Width);
                    using (Pen pen = new Pen(ToColor(fill.Outline.Color, Color.Black), w))
                        g.DrawRectangle(pen, w / 2, w / 2, width - w, height - w);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Cuts the picture into rows x columns equal cells and returns the cells numbered in
        /// cells (row by row from the top left, so 4 is the middle of a 3 x 3 grid).
        /// </summary>
        public List<Bitmap> PhotoScreenShot(Bitmap bitmap, int rows, int columns, int[] cells)
        {
            List<Bitmap> result = new List<Bitmap>();
            int w = bitmap.Width / columns, h = bitmap.Height / rows;
            foreach (int cell in cells)
                result.Add(bitmap.Clone(new Rectangle(cell % columns * w, cell / columns * h, w, h), bitmap.PixelFormat));
            return result;
        }

        private static Color ToColor(IColor color, Color none)
        {
            IRgbColor rgb = color as IRgbColor;
            return rgb == null ? none : Color.FromArgb(rgb.Red, rgb.Green, rgb.Blue);
        }
    }
}
