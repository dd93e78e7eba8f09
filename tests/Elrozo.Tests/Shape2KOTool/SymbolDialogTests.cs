/*
 * Sets renderers and label settings on the Shape2KOTool WinForms dialogs and reads them back from
 * the controls, using the sample shapefile source for fields and values. A unique-value class is
 * also edited through the symbol selector it opens. The JSON built from a dialog's renderer is
 * then checked for outline widths and a picture fill's data URL. Each test disposes its form and
 * closes its source at the end.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elrozo.Mobile.Shape2KOTool;
using Elrozo.Mobile.Shape2KOTool.KoDataBase;
using Elrozo.Mobile.Shape2KOTool.SymbolSetting;
using Elrozo.Mobile.Shape2KOTool.XSDClass;
using Xunit;

namespace Elrozo.Tests.Shape2KOTool
{
    /// <summary>
    /// WinForms dialogs, set and read back without being shown; they need a display (xvfb-run).
    /// </summary>
    public class SymbolDialogTests
    {
        /// <summary>
        /// Depth-first search: returns the control itself if it is a T, otherwise the first T found
        /// among its children, searched in order; null if there is none.
        /// </summary>
        static T Find<T>(Control parent) where T : Control
        {
            return parent as T ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
        }

        [Fact]
        public void SymbolConfig_SetsAndReadsBackSimpleAndUniqueValueRenderers()
        {
            var source = ShapeDataSourceTests.OpenSample();
            // Fields and SpatialDataSource let the unique-value page list a field's values from
            // the data.
            var form = new frmSymbolConfig { Fields = source.Fields, SpatialDataSource = source };

            form.Renderer = new SimpleRenderer
            {
                Label = "parcels",
                Symbol = new SFSymbol { Color = new[] { 10, 20, 30, 255 }, Outline = new SLSymbol { Color = new[] { 200, 0, 0, 255 }, Width = 2 } }
            };
            // Reading Renderer back gives what the controls now hold, so these assertions check
            // both setting and reading.
            var simple = (SimpleRenderer)form.Renderer;
            var fill = (SFSymbol)simple.Symbol;
            Assert.Equal("parcels", simple.Label);
            Assert.Equal(new[] { 10, 20, 30, 255 }, fill.Color);
            Assert.Equal(new[] { 200, 0, 0, 255 }, fill.Outline.Color);
            Assert.Equal(2, fill.Outline.Width);

            var renderer = new UniqueValueRenderer { Field1 = "NAME" };
            renderer.UniqueValueInfos.Add(new UniqueValueInfo { Value = "B", Symbol = new SFSymbol { Color = new[] { 0, 0, 255, 255 }, Outline = new SLSymbol() } });
            form.Renderer = renderer;
            var unique = (UniqueValueRenderer)form.Renderer;
            Assert.Equal("NAME", unique.Field1);
            Assert.Equal("B", unique.UniqueValueInfos.Single().Value);
            Assert.Equal(new[] { 0, 0, 255, 255 }, ((SFSymbol)unique.UniqueValueInfos.Single().Symbol).Color);

            // Picking another field lists its values from the data source, one symbol each.
            Find<UCUniqueValueSymbolConfig>(form).Controls.Cast<Control>().Select(Find<ComboBox>).First(c => c != null).SelectedValue = "CODE";
            unique = (UniqueValueRenderer)form.Renderer;
            Assert.Equal("CODE", unique.Field1);
            // The sample's CODE values are 7, 8 and 9, and each class gets a fill colour of its
            // own, so there are three distinct colours.
            Assert.Equal(new[] { "7", "8", "9" }, unique.UniqueValueInfos.Select(i => i.Value));
            Assert.Equal(3, unique.UniqueValueInfos.Select(i => string.Join(",", ((SFSymbol)i.Symbol).Color)).Distinct().Count());
            form.Dispose();
            source.Close();
        }

        [Fact]
        public void UniqueValueClass_FillChangedInItsSelector_KeepsItsOutlineWidthInTheJson()
        {
            var source = ShapeDataSourceTests.OpenSample();
            var form = new frmSymbolConfig { Fields = source.Fields, SpatialDataSource = source };
            form.Renderer = Renderer.GetDefault();
            // The form is shown so that the double-click below can open the selector dialog and
            // the message loop runs.
            form.Show();
            var tree = Find<TreeView>(form);
            // Selecting this node brings up the unique-value page that the next lines look for.
            tree.SelectedNode = tree.Nodes[1].Nodes[0];
            var page = Find<UCUniqueValueSymbolConfig>(form);
            Find<ComboBox>(page).SelectedValue = "CODE";

            // The user double-clicks the first class, picks another fill colour and presses OK.
            EventHandler pick = null;
            // The selector is opened from within the double-click and does not return until it
            // closes, so the test can reach it only from Application.Idle. The handler waits until
            // the selector exists, unhooks itself so it acts once, sets red and presses OK.
            pick = (s, e) =>
            {
                var selector = Application.OpenForms.OfType<frmSymbolSelector>().FirstOrDefault();
                if (selector == null)
                    return;
                Application.Idle -= pick;
                selector.Controls.Find("ucFillColor", true).OfType<UCPanelColor>().Single().Color = Color.Red;
                selector.AcceptButton.PerformClick();
            };
            Application.Idle += pick;
            var list = Find<ListView>(page);
            list.Items[0].Selected = true;
            // OnDoubleClick is protected, so it is invoked by reflection to raise the list's
            // DoubleClick as a user would.
            typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });

            string json = new AdvancedDrawimgInfoManager().GetRenderer(form.Renderer, null);
            // For each class, symbolLayers holds the outline stroke at index 0 (with its width)
            // and the fill at index 1 (with its pattern colour).
            var layers = Newtonsoft.Json.Linq.JObject.Parse(json)["drawingInfo"]["renderer"]["uniqueValueInfos"].Select(c => c["symbol"]["symbol"]["symbolLayers"]).ToList();
            Assert.Equal(new[] { 255, 0, 0, 255 }, layers[0][1]["pattern"]["color"].Select(v => (int)v));
            // All three classes keep an outline width of 0.4, including the first, whose fill was
            // just changed.
            Assert.Equal(new[] { 0.4, 0.4, 0.4 }, layers.Select(l => (double)l[0]["width"]));
            form.Dispose();
            source.Close();
        }

        [Fact]
        public void LabelInfoSetting_SetsAndReadsBackLabel()
        {
            var source = ShapeDataSourceTests.OpenSample();
            var form = new frmLabelInfoSetting(source.Fields);
            // The family name is taken in en-us, so the expected value does not depend on the
            // machine's UI language.
            string family = FontFamily.GenericSansSerif.GetName(System.Globalization.CultureInfo.GetCultureInfo("en-us").LCID);
            var label = new LabelingInfo { LabelExpression = "[CODE]", MinScale = 50000, MaxScale = 0 };
            label.Symbol.Color = new[] { 255, 0, 0, 255 };
            label.Symbol.Font = new ESRIFont { Family = family, Size = 12, Weight = "bold" };
            form.SetLabelInfo(label);

            LabelingInfo read = form.GetLabelInfo();
            Assert.Equal("[CODE]", read.LabelExpression);
            Assert.Equal(50000, read.MinScale);
            Assert.Equal(0, read.MaxScale);
            Assert.Equal(new[] { 255, 0, 0, 255 }, read.Symbol.Color);
            Assert.Equal(family, read.Symbol.Font.Family);
            Assert.Equal(12, read.Symbol.Font.Size);
            Assert.Equal("bold", read.Symbol.Font.Weight);

            // With "show label" unchecked there is no label.
            form.SetLabelInfo(null);
            Assert.Null(form.GetLabelInfo());
            form.Dispose();
            source.Close();
        }

        [Fact]
        public void PictureFill_FromTheDialog_GivesAnImageContentTypeInTheJson()
        {
            // A 4 by 4 PNG encoded as base64, as the picture fill symbol stores its image.
            string png;
            using (var image = new Bitmap(4, 4))
            using (var stream = new System.IO.MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                png = Convert.ToBase64String(stream.ToArray());
            }
            var form = new frmSymbolConfig();
            form.Renderer = new SimpleRenderer { Symbol = new PFSymbol { ImageData = png, Height = 4, Width = 4 } };
            string json = new AdvancedDrawimgInfoManager().GetRenderer(form.Renderer, null);
            // The picture fill's url becomes a data URI with the image/png content type.
            Assert.Contains("\"url\":\"data:image/png;base64,", json);
            form.Dispose();
        }
    }
}
