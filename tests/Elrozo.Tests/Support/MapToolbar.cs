using System.Drawing;
using Point = System.Drawing.Point;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ESRI.ArcGIS.Geometry;

namespace Elrozo.Tests.Support
{
    /// <summary>
    /// The map's toolbars as the host built them from Menus.xml, and the mouse on the map control.
    /// </summary>
    internal static class MapToolbar
    {
        /// <summary>
        /// The toolbar link (the ToolStrip item a user clicks) of the menu entry with this caption.
        /// </summary>
        public static ToolStripItem Link(string caption)
        {
            return LayerMenu.All<ToolStrip>(HostFixture.Form.MapControl).SelectMany(s => s.Items.Cast<ToolStripItem>())
                .Single(i => (i.Tag as LinkPersistInfo)?.Item.Caption == caption);
        }

        public static BarItem Item(string caption)
        {
            return ((LinkPersistInfo)Link(caption).Tag).Item;
        }

        public static void Click(string caption)
        {
            Link(caption).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// A private field of a command (the dynamic fields that hold its WPF view).
        /// </summary>
        public static void SetField(object command, string field, object value)
        {
            command.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(command, value);
        }

        /// <summary>
        /// Shows the map around (x, y) at the given map units per pixel, every pixel a whole
        /// number of pixels' width from (x, y).
        /// </summary>
        public static void ShowAt(double x, double y, double perPixel)
        {
            Size size = HostFixture.AxMap.ClientSize;
            x += size.Width % 2 * perPixel / 2;
            y -= size.Height % 2 * perPixel / 2;
            HostFixture.AxMap.ActiveView.Extent = new EnvelopeClass
            {
                XMin = x - perPixel * size.Width / 2, XMax = x + perPixel * size.Width / 2,
                YMin = y - perPixel * size.Height / 2, YMax = y + perPixel * size.Height / 2
            };
        }

        /// <summary>
        /// The colour the map control draws at map point (x, y).
        /// </summary>
        public static Color ColorAt(double x, double y)
        {
            Point pixel = HostFixture.Pixel(x, y);
            using (var picture = new Bitmap(HostFixture.AxMap.Width, HostFixture.AxMap.Height))
            {
                HostFixture.AxMap.DrawToBitmap(picture, new Rectangle(Point.Empty, picture.Size));
                return picture.GetPixel(pixel.X, pixel.Y);
            }
        }

        /// <summary>
        /// A mouse event of the map control ("OnMouseDown", "OnMouseMove", "OnMouseUp") at a pixel.
        /// </summary>
        public static void Mouse(string handler, MouseButtons button, Point pixel)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(HostFixture.AxMap, new object[] { new MouseEventArgs(button, 1, pixel.X, pixel.Y, 0) });
        }

        /// <summary>
        /// Presses the button at from, moves to to and lets go there.
        /// </summary>
        public static void Drag(MouseButtons button, Point from, Point to)
        {
            Mouse("OnMouseDown", button, from);
            Mouse("OnMouseMove", button, to);
            Mouse("OnMouseUp", button, to);
        }
    }
}
