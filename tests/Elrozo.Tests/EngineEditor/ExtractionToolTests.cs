/*
 * Drives the extraction tools the way the toolbar does. Click<T> takes a tool by its caption, and
 * the tests then feed it mouse events at pixels that At derives from the drawing's origin. They
 * check what the hover highlighted through the tool's private tempElement, which Highlight reads.
 * They then read back the features the tool stored in the edited layer. Each test opens its own
 * project, and Dispose calls Reset after every test, because xUnit builds a new instance of the
 * class for each test and disposes it afterwards.
 */
using System;
using System.Linq;
using System.Reflection;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using Elrozo.Plugin.EngineEditor.Commands.Tools;
using Elrozo.Tests.Support;
using KGIS.Framework.Utils.Helper;
using Xunit;
using static Elrozo.Tests.Support.DrawingData;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Elrozo.Tests.EngineEditor
{
    /// <summary>
    /// 004's extraction tools from the host's toolbar: base parcels (JC_DLTB, caption 地类图斑)
    /// copied into the target layer by a click, and the renumbering of self-reported parcels.
    /// </summary>
    public class ExtractionToolTests : IDisposable
    {
        /// <summary>
        /// xUnit disposes the instance after each test, whether it passed or failed, so Reset runs
        /// between all the tests here.
        /// </summary>
        public void Dispose() => Reset();

        /// <summary>
        /// Map offsets are relative to the drawing's origin. At(50, 250), for example, is the
        /// screen pixel of map point (X0 + 50, Y0 + 250).
        /// </summary>
        private static System.Drawing.Point At(double x, double y) => HostFixture.Pixel(X0 + x, Y0 + y);

        private static IEnvelope Highlight(ITool tool)
        {
            // The tool keeps its hover outline in a private field, so the field is read by
            // reflection. A null element gives a null envelope, meaning nothing is highlighted,
            // and the caller's .YMax or .XMax then throws.
            var element = (IElement)tool.GetType().GetField("tempElement", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tool);
            return element?.Geometry.Envelope;
        }

        [Fact]
        public void ExtractCopiesTheBaseParcelUnderTheClickWithItsFieldsAreaAndTheSelectedJCBH()
        {
            OpenProject();
            IFeatureLayer parcels = StartEditing("DLTBBG");
            IFeatureLayer monitoring = HostFixture.Form.MapControl.GetFeatureLayerByName("JCTB");
            // The test expects the copy to take its JCBH ("JC100" below) from this selected
            // monitoring feature.
            HostFixture.AxMap.Map.SelectFeature(monitoring, Features(monitoring)[0]);
            var tool = Click<CmdExtractFeatureTool>("基础数据提取");

            System.Drawing.Point p = At(50, 250);
            // Hovering alone only outlines the parcel under the pointer, whose top edge is at Y0 +
            // 300. The mouse-up is what stores the copy.
            tool.OnMouseMove(0, 0, p.X, p.Y);
            Assert.Equal(Y0 + 300, Highlight(tool).YMax, 6);
            tool.OnMouseUp(1, 0, p.X, p.Y);

            // The layer holds two features before the click, so Skip(2).Single() fails unless
            // exactly one feature was added.
            IFeature copy = Features(parcels).Skip(2).Single();
            Assert.Equal(X0 + 100, copy.Shape.Envelope.XMax, 6);
            Assert.Equal("0101", Value(copy, "DLBM"));
            Assert.Equal("水田", Value(copy, "DLMC"));
            Assert.Equal(10000.0, Value(copy, "TBMJ"));
            Assert.Equal("JC100", Value(copy, "JCBH"));
        }

        [Fact]
        public void ExtractWithoutAJCTBLayerLeavesNoEditOperationOpen()
        {
            OpenProject();
            IFeatureLayer parcels = StartEditing("DLTBBG");
            // With the JCTB layer gone, the tool has no monitoring feature to take a number from.
            HostFixture.AxMap.Map.DeleteLayer(HostFixture.Form.MapControl.GetFeatureLayerByName("JCTB"));
            var tool = Click<CmdExtractFeatureTool>("基础数据提取");

            System.Drawing.Point p = At(50, 250);
            tool.OnMouseUp(1, 0, p.X, p.Y);
            // No feature was added.
            Assert.Equal(2, Features(parcels).Count);
            // The check relies on StartOperation failing while another edit operation is still
            // open. The abort then leaves the session as it found it.
            var editor = new EngineEditorClass();
            editor.StartOperation();
            editor.AbortOperation();
        }

        [Fact]
        public void ExtractZZBGCopiesTheParcelAsASelfReportedChangeWithTheNextJCBH()
        {
            OpenProject();
            IFeatureLayer changes = StartEditing("BHTB");
            var tool = Click<CmdExtractZZBGFeatureTool>("自主变更提取");

            System.Drawing.Point p = At(150, 250);
            tool.OnMouseMove(0, 0, p.X, p.Y);
            Assert.Equal(X0 + 200, Highlight(tool).XMax, 6);
            tool.OnMouseUp(1, 0, p.X, p.Y);

            // Three features exist before the click, so exactly one new feature must follow them.
            IFeature copy = Features(changes).Skip(3).Single();
            Assert.Equal(X0 + 100, copy.Shape.Envelope.XMin, 6);
            Assert.Equal("0301", Value(copy, "DLBM"));
            Assert.Equal("360102", Value(copy, "XZQDM"));
            Assert.Equal("2", Value(copy, "SJLY"));
            Assert.Equal("1", Value(copy, "SFWY"));
            // The new number begins with the XZQDM value 360102 asserted above.
            Assert.Equal("360102DF00003", Value(copy, "JCBH"));

            // A right click puts the tool down.
            tool.OnMouseDown(2, 0, p.X, p.Y);
            Assert.Null(HostFixture.AxMap.CurrentTool);
        }

        [Fact]
        public void UpdateZZBGJCBHRenumbersTheParcelsThatShareANumber()
        {
            OpenProject();
            IFeatureLayer changes = HostFixture.Form.MapControl.GetFeatureLayerByLayerName("自主变更图斑");
            // A number whose tail is not a number is passed over.
            IFeature typed = changes.FeatureClass.CreateFeature();
            typed.Shape = Features(changes)[2].ShapeCopy;
            typed.set_Value(typed.Fields.FindField("SJLY"), "2");
            typed.set_Value(typed.Fields.FindField("JCBH"), "360102DF00009-1");
            typed.Store();
            // The command shows a message box, and this queued OK is its answer. Shown is emptied
            // so the assertion below sees only this command's messages.
            MessageHelper.Answers.Enqueue(DialogResult.OK);
            MessageHelper.Shown.Clear();
            try
            {
                Click<CmdUpdateZZBGJCBHTool>("更新自主变更编号");
            }
            finally
            {
                // Leftover answers are dropped so they cannot answer a dialog in a later test.
                MessageHelper.Answers.Clear();
            }

            Assert.Equal(new[] { "更新成功！" }, MessageHelper.Shown);
            // The values follow the order of Features(changes). The typed fourth feature keeps
            // "360102DF00009-1" because its tail after the last digits is not a number.
            Assert.Equal(new[] { "360102DF00003", "360102DF00004", "360102DF00002", "360102DF00009-1" }, Features(changes).Select(f => Value(f, "JCBH")));
        }
    }
}
