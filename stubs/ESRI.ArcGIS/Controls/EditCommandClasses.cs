// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the built-in
// editing commands and tools, acting on the engine editor's session: the edit tool (selects
// features of the edited workspace, drags selected features, double-click puts the selected
// feature into the sketch, whose vertices it then drags), the sketch tool, the vertex and sketch
// commands (at the edit location the edit tool set), copy, paste, delete, attributes, undo and
// redo. They are enabled, as in the engine, only when there is something to act on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Geometries.Utilities;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Controls
{
    // The vertices of a polyline or polygon sketch, part by part (rings without their closing point).
    internal class SketchParts
    {
        private readonly bool polygon;
        private readonly ISpatialReference spatialReference;
        internal readonly List<List<Nts.Coordinate>> Parts = new List<List<Nts.Coordinate>>();

        private SketchParts(bool polygon, ISpatialReference spatialReference)
        {
            this.polygon = polygon;
            this.spatialReference = spatialReference;
        }

        internal static SketchParts Of(IGeometry g)
        {
            if (!(g is IPolyline || g is IPolygon) || !(g is IGeometryCollection collection))
                return null;
            SketchParts sketch = new SketchParts(g is IPolygon, g.SpatialReference);
            for (int i = 0; i < collection.GeometryCount; i++)
            {
                IPointCollection points = (IPointCollection)collection.get_Geometry(i);
                List<Nts.Coordinate> part = Enumerable.Range(0, points.PointCount).Select(j => points.get_Point(j)).Select(p => new Nts.Coordinate(p.X, p.Y)).ToList();
                if (sketch.polygon && part.Count > 1 && part[0].Equals2D(part[part.Count - 1]))
                    part.RemoveAt(part.Count - 1);
                sketch.Parts.Add(part);
            }
            return sketch;
        }

        internal bool NearestVertex(IPoint at, double tolerance, out int part, out int index)
        {
            Nts.Coordinate p = new Nts.Coordinate(at.X, at.Y);
            double best = tolerance;
            part = index = -1;
            for (int i = 0; i < Parts.Count; i++)
                for (int j = 0; j < Parts[i].Count; j++)
                    if (Parts[i][j].Distance(p) <= best)
                    {
                        best = Parts[i][j].Distance(p);
                        part = i;
                        index = j;
                    }
            return part >= 0;
        }

        // The segment from vertex index to the next one (for a ring the last goes back to the first).
        internal bool NearestSegment(IPoint at, double tolerance, out int part, out int index, out Nts.Coordinate on)
        {
            Nts.Coordinate p = new Nts.Coordinate(at.X, at.Y);
            double best = tolerance;
            part = index = -1;
            on = null;
            for (int i = 0; i < Parts.Count; i++)
                for (int j = 0; j < Parts[i].Count - (polygon ? 0 : 1); j++)
                {
                    Nts.LineSegment segment = new Nts.LineSegment(Parts[i][j], Parts[i][(j + 1) % Parts[i].Count]);
                    if (segment.Distance(p) <= best)
                    {
                        best = segment.Distance(p);
                        part = i;
                        index = j;
                        on = segment.ClosestPoint(p);
                    }
                }
            return part >= 0;
        }

        internal IGeometry Build()
        {
            IGeometryCollection result = polygon ? (IGeometryCollection)new PolygonClass() : new PolylineClass();
            foreach (List<Nts.Coordinate> part in Parts.Where(p => p.Count >= (polygon ? 3 : 2)))
            {
                IPointCollection points = polygon ? (IPointCollection)new RingClass() : new PathClass();
                foreach (Nts.Coordinate c in polygon ? part.Concat(new[] { part[0] }) : part)
                    points.AddPoint(new PointClass { X = c.X, Y = c.Y, SpatialReference = spatialReference });
                result.AddGeometry((IGeometry)points);
            }
            ((IGeometry)result).SpatialReference = spatialReference;
            return (IGeometry)result;
        }
    }

    public abstract class EditCommand : BuiltInCommand
    {
        internal const int TolerancePixels = 10;
        internal readonly EngineEditorClass Editor = new EngineEditorClass();

        protected EditCommand(string caption) : base(caption) { }

        public override bool Enabled => EngineEditorClass.Editing;
        internal double Tolerance => TolerancePixels * ((EngineEditorClass.EditMap as MapClass)?.Display.Transformation.Resolution ?? 1);
        internal SketchParts Sketch => SketchParts.Of(Editor.Geometry);

        internal void SetSketch(SketchParts sketch)
        {
            Editor.Geometry = sketch.Build();
            Editor.ModifySketch();
        }
    }

    // The vertex commands act on the sketch vertex (or segment) at the editor's edit location.
    public abstract class VertexCommand : EditCommand
    {
        private readonly bool onSegment;

        protected VertexCommand(string caption, bool onSegment) : base(caption)
        {
            this.onSegment = onSegment;
        }

        public override bool Enabled => base.Enabled && Find(out _, out _, out _, out _);

        public override void OnClick()
        {
            if (Find(out SketchParts sketch, out int part, out int index, out Nts.Coordinate on))
                Edit(sketch, sketch.Parts[part], index, on);
        }

        private bool Find(out SketchParts sketch, out int part, out int index, out Nts.Coordinate on)
        {
            sketch = Sketch;
            part = index = -1;
            on = null;
            IPoint at = EngineEditorClass.EditLocation;
            if (sketch == null || at == null)
                return false;
            if (onSegment)
                return sketch.NearestSegment(at, Tolerance, out part, out index, out on);
            return sketch.NearestVertex(at, Tolerance, out part, out index);
        }

        internal abstract void Edit(SketchParts sketch, List<Nts.Coordinate> part, int index, Nts.Coordinate on);

        // Asks for two numbers; null if cancelled or not numbers.
        internal static double[] AskNumbers(string title, string first, string second, double a, double b)
        {
            string[] values = ValueDialog.Show(title, new[] { new KeyValuePair<string, string>(first, a.ToString(CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>(second, b.ToString(CultureInfo.InvariantCulture)) }, true);
            if (values == null || !double.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x)
                || !double.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                return null;
            return new[] { x, y };
        }
    }

    public class ControlsEditingVertexInsertCommandClass : VertexCommand
    {
        public ControlsEditingVertexInsertCommandClass() : base("Insert Vertex", true) { }

        internal override void Edit(SketchParts sketch, List<Nts.Coordinate> part, int index, Nts.Coordinate on)
        {
            part.Insert(index + 1, on);
            SetSketch(sketch);
        }
    }

    public class ControlsEditingVertexDeleteCommandClass : VertexCommand
    {
        public ControlsEditingVertexDeleteCommandClass() : base("Delete Vertex", false) { }

        internal override void Edit(SketchParts sketch, List<Nts.Coordinate> part, int index, Nts.Coordinate on)
        {
            part.RemoveAt(index);
            SetSketch(sketch);
        }
    }

    public class ControlsEditingVertexMoveCommandClass : VertexCommand
    {
        public ControlsEditingVertexMoveCommandClass() : base("Move...", false) { }

        internal override void Edit(SketchParts sketch, List<Nts.Coordinate> part, int index, Nts.Coordinate on)
        {
            double[] by = AskNumbers(Caption, "X", "Y", 0, 0);
            if (by == null)
                return;
            part[index] = new Nts.Coordinate(part[index].X + by[0], part[index].Y + by[1]);
            SetSketch(sketch);
        }
    }

    public class ControlsEditingVertexMoveToCommandClass : VertexCommand
    {
        public ControlsEditingVertexMoveToCommandClass() : base("Move To...", false) { }

        internal override void Edit(SketchParts sketch, List<Nts.Coordinate> part, int index, Nts.Coordinate on)
        {
            double[] to = AskNumbers(Caption, "X", "Y", part[index].X, part[index].Y);
            if (to == null)
                return;
            part[index] = new Nts.Coordinate(to[0], to[1]);
            SetSketch(sketch);
        }
    }

    public class ControlsEditingSketchDeleteCommandClass : EditCommand
    {
        public ControlsEditingSketchDeleteCommandClass() : base("Delete Sketch") { }
        public override bool Enabled => base.Enabled && Editor.Geometry != null;

        public override void OnClick()
        {
            Editor.Geometry = null;
            Editor.ModifySketch();
        }
    }

    public class ControlsEditingSketchFinishCommandClass : EditCommand
    {
        public ControlsEditingSketchFinishCommandClass() : base("Finish Sketch") { }
        public override bool Enabled => base.Enabled && Editor.Geometry != null && !Editor.Geometry.IsEmpty;
        public override void OnClick() => Editor.FinishSketch();
    }

    public class ControlsEditingSketchFinishPartCommandClass : EditCommand
    {
        public ControlsEditingSketchFinishPartCommandClass() : base("Finish Part") { }
        public override bool Enabled => base.Enabled && Sketch != null;
        public override void OnClick() => Editor.FinishSketchPart();
    }

    // The sketch's vertices as "x y" lines, editable.
    public class ControlsEditingSketchPropertiesCommandClass : EditCommand
    {
        public ControlsEditingSketchPropertiesCommandClass() : base("Sketch Properties...") { }
        public override bool Enabled => base.Enabled && Sketch != null;

        public override void OnClick()
        {
            SketchParts sketch = Sketch;
            List<KeyValuePair<string, string>> rows = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < sketch.Parts.Count; i++)
                for (int j = 0; j < sketch.Parts[i].Count; j++)
                    rows.Add(new KeyValuePair<string, string>(i + ":" + j, sketch.Parts[i][j].X.ToString("R", CultureInfo.InvariantCulture)
                        + " " + sketch.Parts[i][j].Y.ToString("R", CultureInfo.InvariantCulture)));
            string[] values = ValueDialog.Show(Caption, rows, true);
            if (values == null)
                return;
            int k = 0;
            foreach (List<Nts.Coordinate> part in sketch.Parts)
                for (int j = 0; j < part.Count; j++, k++)
                {
                    string[] xy = (values[k] ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (xy.Length == 2 && double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x)
                        && double.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                        part[j] = new Nts.Coordinate(x, y);
                }
            SetSketch(sketch);
        }
    }

    // Copies keep the shapes and the values of the selected editable features; paste makes them
    // again in the target layer (fields matched by name).
    public class ControlsEditingCopyCommandClass : EditCommand
    {
        internal static readonly List<KeyValuePair<IGeometry, Dictionary<string, object>>> Clipboard = new List<KeyValuePair<IGeometry, Dictionary<string, object>>>();

        public ControlsEditingCopyCommandClass() : base("Copy") { }
        public override bool Enabled => base.Enabled && EngineEditorClass.SelectedEditableFeatures().Count > 0;

        public override void OnClick()
        {
            Clipboard.Clear();
            foreach (IFeature f in EngineEditorClass.SelectedEditableFeatures().Select(p => p.Value))
            {
                Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < f.Fields.FieldCount; i++)
                    values[f.Fields.get_Field(i).Name] = f.get_Value(i);
                Clipboard.Add(new KeyValuePair<IGeometry, Dictionary<string, object>>(f.ShapeCopy, values));
            }
        }
    }

    public class ControlsEditingPasteCommandClass : EditCommand
    {
        public ControlsEditingPasteCommandClass() : base("Paste") { }

        public override bool Enabled => base.Enabled && Editor.TargetLayer?.FeatureClass != null
            && ControlsEditingCopyCommandClass.Clipboard.Any(c => c.Key.GeometryType == Editor.TargetLayer.FeatureClass.ShapeType);

        public override void OnClick()
        {
            IFeatureLayer target = Editor.TargetLayer;
            List<IFeature> pasted = new List<IFeature>();
            EngineEditorClass.Operation("Paste", () =>
            {
                foreach (KeyValuePair<IGeometry, Dictionary<string, object>> copy in ControlsEditingCopyCommandClass.Clipboard.Where(c => c.Key.GeometryType == target.FeatureClass.ShapeType))
                {
                    IFeature f = target.FeatureClass.CreateFeature();
                    for (int i = 0; i < f.Fields.FieldCount; i++)
                    {
                        IField field = f.Fields.get_Field(i);
                        if (field.Editable && field.Type != esriFieldType.esriFieldTypeGeometry && field.Type != esriFieldType.esriFieldTypeOID
                            && copy.Value.TryGetValue(field.Name, out object value))
                            f.set_Value(i, value);
                    }
                    f.Shape = copy.Key;
                    f.Store();
                    pasted.Add(f);
                }
            });
            FocusMap.ClearSelection();
            foreach (IFeature f in pasted)
                FocusMap.SelectFeature(target, f);
        }
    }

    // Deletes the selected features of the edited workspace.
    public class ControlsEditingClearCommandClass : EditCommand
    {
        public ControlsEditingClearCommandClass() : base("Delete") { }
        public override bool Enabled => base.Enabled && EngineEditorClass.SelectedEditableFeatures().Count > 0;

        public override void OnClick()
        {
            List<IFeature> features = EngineEditorClass.SelectedEditableFeatures().Select(p => p.Value).ToList();
            EngineEditorClass.Operation("Delete", () => features.ForEach(f => f.Delete()));
            EngineEditorClass.EditMap.ClearSelection();
        }
    }

    // The values of the first selected editable feature, edited in one operation.
    public class ControlsEditingAttributeCommandClass : EditCommand
    {
        public ControlsEditingAttributeCommandClass() : base("Attributes...") { }
        public override bool Enabled => base.Enabled && EngineEditorClass.SelectedEditableFeatures().Count > 0;

        public override void OnClick()
        {
            IFeature f = EngineEditorClass.SelectedEditableFeatures()[0].Value;
            List<int> indexes = Enumerable.Range(0, f.Fields.FieldCount).Where(i => f.Fields.get_Field(i).Editable
                && f.Fields.get_Field(i).Type != esriFieldType.esriFieldTypeGeometry && f.Fields.get_Field(i).Type != esriFieldType.esriFieldTypeOID).ToList();
            string[] values = ValueDialog.Show(Caption, indexes.Select(i => new KeyValuePair<string, string>(f.Fields.get_Field(i).Name,
                Convert.ToString(f.get_Value(i), CultureInfo.InvariantCulture))).ToList(), true);
            if (values == null)
                return;
            EngineEditorClass.Operation("Attributes", () =>
            {
                for (int k = 0; k < indexes.Count; k++)
                    f.set_Value(indexes[k], string.IsNullOrEmpty(values[k]) ? DBNull.Value : (object)values[k]);
                f.Store();
            });
        }
    }

    public class ControlsUndoCommandClass : EditCommand
    {
        public ControlsUndoCommandClass() : base("Undo") { }

        public override bool Enabled
        {
            get
            {
                bool has = false;
                if (base.Enabled)
                    ((IWorkspaceEdit)Editor.EditWorkspace).HasUndos(ref has);
                return has;
            }
        }

        public override void OnClick()
        {
            ((IWorkspaceEdit)Editor.EditWorkspace).UndoEditOperation();
            Editor.Geometry = null;
            EngineEditorClass.EditMap.ClearSelection();
        }
    }

    public class ControlsRedoCommandClass : EditCommand
    {
        public ControlsRedoCommandClass() : base("Redo") { }

        public override bool Enabled
        {
            get
            {
                bool has = false;
                if (base.Enabled)
                    ((IWorkspaceEdit)Editor.EditWorkspace).HasRedos(ref has);
                return has;
            }
        }

        public override void OnClick()
        {
            ((IWorkspaceEdit)Editor.EditWorkspace).RedoEditOperation();
            Editor.Geometry = null;
            EngineEditorClass.EditMap.ClearSelection();
        }
    }

    // Clicks add vertices to the sketch (snapped by the editor's snap agents); a double-click or
    // Enter finishes it, Escape deletes it.
    public class ControlsEditingSketchToolClass : BuiltInTool
    {
        private readonly EngineEditorClass editor = new EngineEditorClass();

        public ControlsEditingSketchToolClass() : base("Sketch Tool") { }
        public override bool Enabled => EngineEditorClass.Editing && editor.CurrentTask != null && editor.TargetLayer != null;

        public override void OnMouseDown(int button, int shift, int x, int y)
        {
            if (button != 1 || !Enabled)
                return;
            IPoint p = ToMapPoint(x, y);
            editor.SnapPoint(p);
            editor.AddPoint(p, true);
        }

        public override void OnDblClick() => editor.FinishSketch();

        public override void OnKeyDown(int keyCode, int shift)
        {
            if (keyCode == 13)
                editor.FinishSketch();
            else if (keyCode == 27)
            {
                editor.Geometry = null;
                editor.ModifySketch();
            }
        }
    }

    // The engine's edit tool, on the layers of the edited workspace.
    public class ControlsEditingEditToolClass : BuiltInTool, ControlsEditingEditTool
    {
        private const int ClickPixels = 4;
        private readonly EngineEditorClass editor = new EngineEditorClass();
        private IPoint down;
        private int downX, downY, dragPart = -1, dragIndex;
        private SketchParts dragged;
        private bool pressed, onSelection;

        public ControlsEditingEditToolClass() : base("Edit Tool") { }
        public override bool Enabled => EngineEditorClass.Editing && FocusMap != null && FocusMap == EngineEditorClass.EditMap;
        private double Tolerance => ClickPixels * Resolution;

        public override void OnMouseDown(int button, int shift, int x, int y)
        {
            if (button != 1 || !Enabled)
                return;
            pressed = true;
            downX = x;
            downY = y;
            down = ToMapPoint(x, y);
            dragged = editor.CurrentTask?.UniqueName == EngineEditorClass.ModifyTask ? SketchParts.Of(editor.Geometry) : null;
            if (dragged == null || !dragged.NearestVertex(down, Tolerance, out dragPart, out dragIndex))
                dragPart = -1;
            IGeometry around = MapHelper.SearchShape(down, Tolerance);
            onSelection = dragPart < 0 && EngineEditorClass.SelectedEditableFeatures().Any(f => f.Value.Shape != null && !f.Value.Shape.IsEmpty
                && MapHelper.ToNts(f.Value.Shape).Intersects(MapHelper.ToNts(around)));
        }

        public override void OnMouseMove(int button, int shift, int x, int y)
        {
            if (!pressed || dragPart < 0)
                return;
            IPoint p = ToMapPoint(x, y);
            dragged.Parts[dragPart][dragIndex] = new Nts.Coordinate(p.X, p.Y);
            editor.Geometry = dragged.Build();
            editor.RefreshSketch();
        }

        public override void OnMouseUp(int button, int shift, int x, int y)
        {
            if (button != 1 || !pressed)
                return;
            pressed = false;
            IPoint up = ToMapPoint(x, y);
            bool drag = Math.Abs(x - downX) > ClickPixels || Math.Abs(y - downY) > ClickPixels;
            if (dragPart >= 0)
            {
                OnMouseMove(button, shift, x, y);
                dragPart = -1;
                editor.ModifySketch();
                return;
            }
            if (onSelection && drag)
            {
                Move(up.X - down.X, up.Y - down.Y);
                return;
            }
            if (editor.CurrentTask?.UniqueName == EngineEditorClass.ModifyTask && editor.Geometry != null)
                editor.FinishSketch();
            Select(drag ? new EnvelopeClass
            {
                XMin = Math.Min(down.X, up.X), XMax = Math.Max(down.X, up.X), YMin = Math.Min(down.Y, up.Y), YMax = Math.Max(down.Y, up.Y), SpatialReference = up.SpatialReference
            } : MapHelper.SearchShape(up, Tolerance), drag, (shift & 1) != 0);
        }

        // WinForms raises the double-click before the second release: that release finishes nothing.
        public override void OnDblClick()
        {
            pressed = false;
            if (Enabled && EngineEditorClass.SelectedEditableFeatures().Count > 0)
                EngineEditorClass.ModifySelected();
        }

        // A click takes the first feature found (top layer first), a box every feature in it;
        // with Shift they are added to the selection.
        private void Select(IGeometry shape, bool all, bool add)
        {
            if (!add)
                foreach (IFeatureSelection layer in MapHelper.Flatten(Enumerable.Range(0, FocusMap.LayerCount).Select(FocusMap.get_Layer)).OfType<IFeatureSelection>())
                    layer.Clear();
            IGeometry searched = shape is IEnvelope ? MapHelper.SearchShape(shape, 0) : shape;
            IEnumerable<KeyValuePair<IFeatureLayer, IFeature>> found = EngineEditorClass.EditableLayers().Where(l => l.Selectable && l.Visible)
                .SelectMany(l => MapHelper.Intersecting(l, searched).Select(f => new KeyValuePair<IFeatureLayer, IFeature>(l, f)));
            foreach (KeyValuePair<IFeatureLayer, IFeature> f in all ? found : found.Take(1))
                ((IFeatureSelection)f.Key).Add(f.Value);
            (FocusMap as MapClass)?.OnSelectionChanged();
        }

        private void Move(double dx, double dy)
        {
            List<IFeature> features = EngineEditorClass.SelectedEditableFeatures().Select(p => p.Value).ToList();
            AffineTransformation move = AffineTransformation.TranslationInstance(dx, dy);
            EngineEditorClass.Operation("Move", () =>
            {
                foreach (IFeature f in features)
                {
                    f.Shape = GeometryBridge.FromNts(move.Transform(MapHelper.ToNts(f.Shape)), f.Shape.SpatialReference);
                    f.Store();
                }
            });
        }
    }
}
