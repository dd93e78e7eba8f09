using System;
using System.Windows.Forms;
using Elrozo.Mobile.Shape2KOTool;
using Elrozo.Mobile.Shape2KOTool.KoDataBase;
using Elrozo.Mobile.Shape2KOTool.SymbolSetting;
using Elrozo.Mobile.Shape2KOTool.XSDClass;

namespace Shape2KOTool.Example
{
    /// <summary>
    /// Opens the polygon shapefile named on the command line, shows the symbol and label dialogs
    /// for its fields and prints the drawing-info JSON made from what was chosen.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            SHPDataSource source = new SHPDataSource { DataSourcePath = args[0] };
            source.Open();
            Console.WriteLine("Records: " + source.RecordCount + ", coordinate system: " + (source.SpatialReference.Name ?? "unknown"));
            foreach (ShapeFieldInfo field in source.Fields)
            {
                Console.WriteLine("Field:   " + field.FieldName + " " + field.FieldType);
            }

            Renderer renderer = Renderer.GetDefault();
            using (frmSymbolConfig symbolForm = new frmSymbolConfig { Fields = source.Fields, SpatialDataSource = source })
            {
                symbolForm.Renderer = renderer;
                // Read while the window is still there: once it is gone, Mono's TreeView reports
                // the page it started on again.
                symbolForm.FormClosing += (s, e) =>
                {
                    if (symbolForm.DialogResult == DialogResult.OK)
                    {
                        renderer = symbolForm.Renderer;
                    }
                };
                symbolForm.ShowDialog();
            }
            LabelingInfo label = null;
            using (frmLabelInfoSetting labelForm = new frmLabelInfoSetting(source.Fields))
            {
                if (labelForm.ShowDialog() == DialogResult.OK)
                {
                    label = labelForm.GetLabelInfo();
                }
            }
            source.Close();
            Console.WriteLine(new AdvancedDrawimgInfoManager().GetRenderer(renderer, label));
        }
    }
}
