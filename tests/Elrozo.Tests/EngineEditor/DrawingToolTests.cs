/*
 * Drives the engine editor's drawing tools through simulated mouse and key events on the host's
 * map, then checks the features stored in the edited layer. Press turns an offset from (X0, Y0)
 * into a pixel and clicks there; DrawAndSave and Sketch build click sequences on it; Private reads
 * a tool's non-public members by reflection. Tests that expect a message box put one answer in
 * MessageHelper.Answers and clear it in finally, because that queue is static and shared by every
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DialogResult = System.Windows.Forms.DialogResult;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using Elrozo.Plugin.EngineEditor.Commands.Commands;
using Elrozo.Plugin.EngineEditor.Commands.Tools;
using Elrozo.Plugin.EngineEditor.Model;
using Elrozo.Plugin.EngineEditor.Views;
using Elrozo.Tests.Support;
using KGIS.Framework.Utils.Helper;
using Xunit;
using static Elrozo.Tests.Support.DrawingData;

namespace Elrozo.Tests.EngineEditor
{
    /// <summary>
    /// 004's drawing tools, each taken from the host's toolbar and driven with the mouse and keys
    /// on the map (double line, line to polygon, auto-construct, scattered polygon, merge).
    /// </summary>
    public class DrawingToolTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so Reset runs
        /// after every test, including one that failed.
        /// </summary>
        public void Dispose() => Reset();

        // A click at the pixel of (x, y); gives the map point of that pixel.
        private static IPoint Press(ITool tool, double x, double y, int button = 1)
        {
            // x and y are offsets from (X0, Y0). The map point is read back from the pixel, so it
            // is the pixel-snapped location the tool receives, which is why tests compare against
            // the returned points.
            System.Drawing.Point p = HostFixture.Pixel(X0 + x, Y0 + y);
            IPoint at = HostFixture.AxMap.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(p.X, p.Y);
            // The move comes before the press, as with a real pointer, so the tool has the
            // position before the click.
            tool.OnMouseMove(0, 0, p.X, p.Y);
            tool.OnMouseDown(button, 0, p.X, p.Y);
            tool.OnMouseUp(button, 0, p.X, p.Y);
            return at;
        }

        // Three clicks along y 200 from x 20 to 180, then Enter twice (the second saves).
        private static (IPoint, IPoint) DrawAndSave(ITool tool)
        {
            IPoint start = Press(tool, 20, 200);
            Press(tool, 120, 200);
            IPoint end = Press(tool, 180, 200);
            // 13 is the value of Keys.Enter.
            tool.OnKeyDown(13, 0);
            tool.OnKeyDown(13, 0);
            return (start, end);
        }

        // Clicks at the points (x, y, x, y, ...), then a double click; gives the points clicked.
        private static IPoint[] Sketch(ITool tool, params double[] xy)
        {
            // Each pair in xy becomes one click. Sketch(tool, 30, 80, 30, 130) presses (30, 80)
            // and then (30, 130); a trailing odd value is dropped.
            IPoint[] points = Enumerable.Range(0, xy.Length / 2).Select(i => Press(tool, xy[2 * i], xy[2 * i + 1])).ToArray();
            tool.OnDblClick();
            return points;
        }

        private static T Private<T>(object owner, string name)
        {
            var flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            // The property is looked up first and then the field, public or not. A name that is
            // neither makes GetField return null, and the call then throws.
            object value = owner.GetType().GetProperty(name, flags)?.GetValue(owner) ?? owner.GetType().GetField(name, flags).GetValue(owner);
            return (T)value;
        }

        private static IPoint[] Points(IFeature feature)
        {
            // The shape must be a point collection, such as a polyline or polygon; its vertices
            // are returned in order.
            var points = (IPointCollection)feature.Shape;
            return Enumerable.Range(0, points.PointCount).Select(points.get_Point).ToArray();
        }

        /// <summary>
        /// left and right are the y offsets of the two stored edges from the clicked line. Each
        /// case keeps them 10 apart: LeftAndRight gives +5 and -5, Left gives 0 and -10, Right
        /// gives +10 and 0.
        /// </summary>
        [Theory]
        [InlineData(DrawMode.LeftAndRight, 5, -5)]
        [InlineData(DrawMode.Left, 0, -10)]
        [InlineData(DrawMode.Right, 10, 0)]
        public void DoubleLineClicksGiveTheTwoEdgeLinesOfTheDrawMode(DrawMode mode, double left, double right)
        {
            OpenProject();
            IFeatureLayer lines = StartEditing("XZDW");
            var tool = Click<ControlsEditingDrawDoubleLineTool>("画双线");
            // The parameter window (WPF, not here) sets the mode in the tool's DrawParam.
            DrawParam parameters = Private<DrawParam>(tool, "drawParam");
            parameters.DrawMode = mode;
            var (start, end) = DrawAndSave(tool);
            // The tool comes from the host's toolbar, so its DrawParam can outlive this test;
            // putting LeftAndRight back keeps Left or Right out of later tests.
            parameters.DrawMode = DrawMode.LeftAndRight;

            // XZDW already holds one feature before drawing, the road that a later test takes with
            // Single, so Skip(1) leaves only the lines added here.
            var added = Features(lines).Skip(1).ToList();
            Assert.Equal(2, added.Count);
            foreach (var (feature, offset) in new[] { (added[0], left), (added[1], right) })
            {
                IPoint[] points = Points(feature);
                // There is one vertex per click, and each vertex lies on the edge's y offset. The
                // ends match the first and last clicks to six decimal places.
                Assert.Equal(3, points.Length);
                Assert.All(points, p => Assert.Equal(start.Y + offset, p.Y, 6));
                Assert.Equal(start.X, points[0].X, 6);
                Assert.Equal(end.X, points[2].X, 6);
            }
        }

        [Fact]
        public void DoubleLineDrawsAfterSpaceWasPressedAndReleasedBeforeTheFirstClick()
        {
            OpenProject();
            IFeatureLayer lines = StartEditing("XZDW");
            var tool = Click<ControlsEditingDrawDoubleLineTool>("画双线");
            tool.OnKeyDown((int)System.Windows.Forms.Keys.Space, 0);
            tool.OnKeyUp((int)System.Windows.Forms.Keys.Space, 0);
            DrawAndSave(tool);
            Assert.Equal(2, Features(lines).Skip(1).Count());
        }

        [Fact]
        public void LineToPolygonClicksGiveOnePolygonOfTheWidthWithTheLandClass()
        {
            OpenProject();
            IFeatureLayer parcels = StartEditing("DLTBBG");
            var tool = Click<ControlsEditingDrawLineToPolygonToolForKDB>("画线物面");
            // The default width is 10, and the area and edge checks below depend on it.
            Assert.Equal(10, tool.drawParam.Width);

            var (start, end) = DrawAndSave(tool);

            // DLTBBG starts with two parcels, so Single checks that exactly one polygon was added.
            IFeature road = Features(parcels).Skip(2).Single();
            // The area is the length times the width. Clicks at x 20 and 180 give 160 × 10 = 1600
            // when the pixels map exactly. The line is the polygon's centre, so YMin lies half a
            // width, 5, below it.
            Assert.Equal((end.X - start.X) * 10, ((IArea)road.Shape).Area, 3);
            Assert.Equal(start.Y - 5, road.Shape.Envelope.YMin, 6);
            Assert.Equal("1003", Value(road, "DLBM"));
            Assert.Equal("公路用地", Value(road, "DLMC"));
        }

        // The red markers of the road looked for ahead of the last click (its two edges and its
        // centre, which fall together here, with no imagery to find edges in): one step on, or a
        // tenth of a step further when the width found there is off.
        [Theory]
        [InlineData("画双线", "XZDW")]
        [InlineData("画线物面", "DLTBBG")]
        public void ClicksMarkTheRoadLookedForAheadOfTheLastClick(string caption, string target)
        {
            OpenProject();
            StartEditing(target);
            var tool = Click<ITool>(caption);
            DrawParam parameters = Private<DrawParam>(tool, "drawParam");
            // The double line looks ahead with 自动步进 ticked in its parameter window (WPF, not here).
            parameters.IsAutoStep = caption == "画双线";
            // The two clicks are 50 apart. A step of 50 puts each marker between 50 and 55 past
            // the last click; 1e-6 absorbs rounding.
            IPoint first = Press(tool, 20, 200), last = Press(tool, 70, 200);
            parameters.IsAutoStep = false;

            var markers = Private<List<IElement>>(tool, "PointElement");
            Assert.Equal(3, markers.Count);
            double step = last.X - first.X;
            Assert.All(markers.Select(m => (IPoint)m.Geometry), p =>
            {
                Assert.Equal(last.Y, p.Y, 6);
                Assert.InRange(p.X - last.X, Math.Floor(step), Math.Floor(step) * 1.1 + 1e-6);
            });
        }

        [Fact]
        public void LineToPolygonEscapeOnTheFirstPointStopsTheFollowLineOfEachLine()
        {
            OpenProject();
            StartEditing("DLTBBG");
            var tool = Click<ControlsEditingDrawLineToPolygonToolForKDB>("画线物面");
            Press(tool, 20, 200);
            System.Drawing.Point p = HostFixture.Pixel(X0 + 60, Y0 + 200);
            // The pointer moves on after the first point so that the edge and centre lines have a
            // position to follow when Escape (27) arrives.
            tool.OnMouseMove(0, 0, p.X, p.Y);

            tool.OnKeyDown(27, 0);
            foreach (string line in new[] { "LeftLine", "RightLine", "MiddleLine" })
                Assert.True(Private<LineModel>(tool, line).FollowLine.Stop() == null, line + " still follows the mouse");
        }

        [Fact]
        public void LineToPolygonPansTheMapOnWhenTheNextPointComesNearTheTopEdge()
        {
            OpenProject();
            StartEditing("DLTBBG");
            var tool = Click<ControlsEditingDrawLineToPolygonToolForKDB>("画线物面");
            IEnvelope before = HostFixture.AxMap.ActiveView.Extent;
            int x = HostFixture.AxMap.Width / 2;
            // Upwards: the next point (1.1 times the last step on) falls 10 pixels below the top.
            tool.OnMouseDown(1, 0, x, 220);
            tool.OnMouseDown(1, 0, x, 120);

            IEnvelope after = HostFixture.AxMap.ActiveView.Extent;
            // The centre of the extent must rise by half the old height: the map pans by half a
            // screen.
            Assert.Equal(before.Height / 2, (after.YMin + after.YMax - before.YMin - before.YMax) / 2, 3);
        }

        [Fact]
        public void AutoConstructLinesClosingAnAreaWithAParcelEdgeGiveTheNewPolygon()
        {
            OpenProject();
            IFeatureLayer parcels = StartEditing("DLTBBG");
            var tool = Click<ControlsEditingAutoConstrcutPolygonForKDB>("画线构面");
            tool.OnKeyDown(76, 0); // L: sketch lines
            // The lines run from y 80, inside a parcel, up to 130 and back down. The parcel edge
            // at Y0 + 100 closes the area: 40 wide and 30 high gives 1200.
            IPoint[] p = Sketch(tool, 30, 80, 30, 130, 70, 130, 70, 80);

            IFeature built = Features(parcels).Skip(2).Single();
            Assert.Equal((p[2].X - p[0].X) * (p[2].Y - (Y0 + 100)), ((IArea)built.Shape).Area, 3);
            // The built polygon is the only selected feature.
            Assert.Equal(1, ((IFeatureSelection)parcels).SelectionSet.Count);
        }

        [Fact]
        public void AutoConstructWithoutATargetLayerLeavesNoEditOperationOpen()
        {
            OpenProject();
            IFeatureLayer parcels = StartEditing("DLTBBG");
            var tool = Click<ControlsEditingAutoConstrcutPolygonForKDB>("画线构面");
            var editor = new EngineEditorClass();
            // A notice does not use up an answer, because Box returns OK for OK-only boxes without
            // dequeuing, so this one OK serves every notice in the test.
            MessageHelper.Answers.Enqueue(DialogResult.OK);
            MessageHelper.Shown.Clear();
            try
            {
                // On the first pass the target is null and the tool shows the notice. On the
                // second pass the target is set back, and the tool must still build one polygon: 2
                // parcels plus 1 gives 3.
                foreach (IFeatureLayer target in new[] { null, parcels })
                {
                    editor.SetTargetLayer(target, 0);
                    tool.OnKeyDown(76, 0);
                    Sketch(tool, 30, 80, 30, 130, 70, 130, 70, 80);
                }
                Assert.Equal(new[] { "目标图层为空,请开启编辑会话" }, MessageHelper.Shown);
                Assert.Equal(3, Features(parcels).Count);
            }
            finally
            {
                MessageHelper.Answers.Clear();
            }
        }

        [Fact]
        public void PolygonLXCutsItselfOutOfTheParcelsItOverlapsAndIsStoredSelected()
        {
            OpenProject();
            IFeatureLayer parcels = StartEditing("DLTBBG");
            var tool = Click<DrawPolygonLXCommandForKDB>("画零星面");
            // This 40 by 40 square is nominally 1600. The range 1500 to 1700 allows for pixel
            // snapping.
            Sketch(tool, 80, 20, 80, 60, 120, 60, 120, 20);

            var all = Features(parcels);
            Assert.Equal(3, all.Count);
            double drawn = ((IArea)all[2].Shape).Area;
            Assert.InRange(drawn, 1500, 1700);
            // The two parcels cover 20000 in all. The drawn area is cut out of them, so the three
            // features still sum to 20000.
            Assert.Equal(20000 - drawn, ((IArea)all[0].Shape).Area + ((IArea)all[1].Shape).Area, 3);
            ISelectionSet selected = ((IFeatureSelection)parcels).SelectionSet;
            Assert.Equal(1, selected.Count);
            Assert.Equal(all[2].OID, selected.IDs.Next());

            // A shape that wholly covers a parcel takes its place: the parcels still cover
            // the two squares once.
            Sketch(tool, 70, 10, 70, 70, 130, 70, 130, 10);
            var after = Features(parcels);
            Assert.DoesNotContain(all[2].OID, after.Select(f => f.OID));
            Assert.Equal(20000, after.Sum(f => ((IArea)f.Shape).Area), 3);
        }

        [Fact]
        public void PolygonLXThatFailsHalfWayUndoesWhatItChangedAndLeavesNoEditOperationOpen()
        {
            OpenProject();
            IFeatureLayer lines = StartEditing("XZDW");
            var tool = Click<DrawPolygonLXCommandForKDB>("画零星面");
            MessageHelper.Answers.Enqueue(DialogResult.OK);
            MessageHelper.Shown.Clear();
            try
            {
                // On a line layer the sketch is a line: the road it crosses is cut, then there
                // is no polygon to rebuild from the line's boundary.
                Sketch(tool, 50, 130, 50, 170);
                Assert.StartsWith("绘制失败", MessageHelper.Shown.Single());
            }
            finally
            {
                MessageHelper.Answers.Clear();
            }
            // The road keeps its two vertices (the cut added one where the sketch crosses it).
            Assert.Equal(2, ((IPointCollection)Features(lines).Single().Shape).PointCount);
            // Starting and aborting an operation here is the check that the tool left none open;
            // the abort closes the one started here.
            var editor = new EngineEditorClass();
            editor.StartOperation();
            editor.AbortOperation();
        }

        // The merge window's part the command calls on a selection change (there is no WPF here).
        public class MergeWindow
        {
            /// <summary>
            /// Counts BindData calls so the test can see how often the command rebinds its window.
            /// </summary>
            public int Bound;
            public void BindData() => Bound++;
        }

        [Fact]
        public void MergeTakesASelectionOfOneLayerOnlyAndItsWindowFollowsTheSelection()
        {
            OpenProject();
            IFeatureLayer parcels = StartEditing("DLTBBG");
            IFeatureLayer lines = HostFixture.Form.MapControl.GetFeatureLayerByName("XZDW");
            var map = HostFixture.AxMap.Map;
            var merge = (ControlMergeLayerCommand)Item("合并要素").Tag;
            FieldInfo main = typeof(ControlMergeLayerCommand).GetField("main", BindingFlags.Instance | BindingFlags.NonPublic);
            // Delegates are equal when their target and method are equal, so this one can remove
            // the subscription the command made, in finally.
            var handler = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), merge, "AxMapControl_OnSelectionChanged");
            MessageHelper.Answers.Enqueue(DialogResult.OK);
            MessageHelper.Shown.Clear();
            try
            {
                map.SelectFeature(parcels, Features(parcels)[0]);
                map.SelectFeature(lines, Features(lines)[0]);
                Item("合并要素").PerformClick();
                // A selection spread over two layers gives the notice and no merge.
                Assert.Equal(new[] { "请选择单图层的要素进行合并操作！" }, MessageHelper.Shown);

                var window = new MergeWindow();
                main.SetValue(merge, window);
                map.ClearSelection();
                map.SelectFeature(parcels, Features(parcels)[0]);
                Item("合并要素").PerformClick();
                // A selection change after the click rebinds the window once. Shown still holds
                // only the first notice.
                map.SelectFeature(parcels, Features(parcels)[1]);
                Assert.Single(MessageHelper.Shown);
                Assert.Equal(1, window.Bound);
            }
            finally
            {
                MessageHelper.Answers.Clear();
                // Unsubscribing and clearing main keep this command from reacting to selection
                // changes in later tests.
                KGIS.Framework.Maps.MapsManager.Instance.MapService.OnSelectionChanged -= handler;
                main.SetValue(merge, null);
            }
        }
    }
}
