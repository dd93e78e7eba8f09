// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the engine editor.
// As in the engine, every instance is a view of the one edit session: it runs on the workspace's
// IWorkspaceEdit (operations, undo and redo are the workspace's), keeps the target layer, the
// current task and the edit sketch, the snap agents and the editor's events. Two tasks exist: the
// create task stores a finished sketch as a new feature of the target layer (and selects it); the
// modify task takes the first selected editable feature into the sketch and writes the finished
// sketch back to it. Each finish is one edit operation.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Controls
{
    public class EngineEditorClass : EngineEditor, IEngineEditLayers, IEngineEditSketch, IEngineEditProperties, IEngineSnapEnvironment, IEngineEditEvents_Event
    {
        internal const string CreateTask = "ControlToolsEditing_CreateNewFeatureTask", ModifyTask = "ControlToolsEditing_ModifyFeatureTask";
        private static readonly IEngineEditTask[] tasks = { new EngineEditTaskClass(CreateTask), new EngineEditTaskClass(ModifyTask) };
        private static readonly List<IEngineSnapAgent> agents = new List<IEngineSnapAgent>();
        private static esriEngineEditState state;
        private static IWorkspace workspace;
        private static IMap map;
        private static IFeatureLayer targetLayer;
        private static IEngineEditTask currentTask;
        private static IGeometry sketch;
        private static esriGeometryType sketchType;
        private static IFeature sketchFeature;
        private static bool newPart, inOperation, undoRedo = true;
        private static ISymbol snapSymbol = new SimpleMarkerSymbolClass { Color = new RgbColorClass { Red = 255 }, Size = 8 };
        private static double snapTolerance = 10;

        private static IEngineEditEvents_OnStartEditingEventHandler startEditing;
        private static IEngineEditEvents_OnStopEditingEventHandler stopEditing;
        private static IEngineEditEvents_OnTargetLayerChangedEventHandler targetLayerChanged;
        private static IEngineEditEvents_OnCurrentTaskChangedEventHandler currentTaskChanged;
        private static IEngineEditEvents_OnSketchModifiedEventHandler sketchModified;
        private static IEngineEditEvents_OnSketchFinishedEventHandler sketchFinished;
        private static IEngineEditEvents_OnSelectionChangedEventHandler selectionChanged;

        public event IEngineEditEvents_OnStartEditingEventHandler OnStartEditing { add { startEditing += value; } remove { startEditing -= value; } }
        public event IEngineEditEvents_OnStopEditingEventHandler OnStopEditing { add { stopEditing += value; } remove { stopEditing -= value; } }
        public event IEngineEditEvents_OnTargetLayerChangedEventHandler OnTargetLayerChanged { add { targetLayerChanged += value; } remove { targetLayerChanged -= value; } }
        public event IEngineEditEvents_OnCurrentTaskChangedEventHandler OnCurrentTaskChanged { add { currentTaskChanged += value; } remove { currentTaskChanged -= value; } }
        public event IEngineEditEvents_OnSketchModifiedEventHandler OnSketchModified { add { sketchModified += value; } remove { sketchModified -= value; } }
        public event IEngineEditEvents_OnSketchFinishedEventHandler OnSketchFinished { add { sketchFinished += value; } remove { sketchFinished -= value; } }
        public event IEngineEditEvents_OnSelectionChangedEventHandler OnSelectionChanged { add { selectionChanged += value; } remove { selectionChanged -= value; } }

        public esriEngineEditState EditState => state;
        public IWorkspace EditWorkspace => workspace;
        public IMap Map => map;
        public int TaskCount => tasks.Length;
        public IEngineEditTask get_Task(int index) => tasks[index];
        /// <summary>
        /// Any other unique name gives null here, whereas the engine also registers further
        /// built-in edit tasks, such as reshaping, that can be looked up by name.
        /// </summary>
        public IEngineEditTask GetTaskByUniqueName(string Name) => tasks.FirstOrDefault(t => t.UniqueName == Name);

        internal static bool Editing => state == esriEngineEditState.esriEngineStateEditing;
        internal static IMap EditMap => map;
        internal static IPoint EditLocation { get; private set; }
        private static IWorkspaceEdit WorkspaceEdit => (IWorkspaceEdit)workspace;

        // The target layer is the first layer of the map on the edited workspace.
        public void StartEditing(IWorkspace workspace, IMap Map)
        {
            if (Editing)
                throw new InvalidOperationException("an edit session is already running");
            ((IWorkspaceEdit)workspace).StartEditing(undoRedo);
            EngineEditorClass.workspace = workspace;
            map = Map;
            state = esriEngineEditState.esriEngineStateEditing;
            targetLayer = EditableLayers().FirstOrDefault();
            sketchType = targetLayer?.FeatureClass?.ShapeType ?? esriGeometryType.esriGeometryNull;
            currentTask = tasks[0];
            ClearSketch();
            if (map is MapClass m)
                m.SelectionChanged += MapSelectionChanged;
            startEditing?.Invoke();
            Refresh();
        }

        public void StopEditing(bool saveChanges)
        {
            if (!Editing)
                return;
            if (inOperation)
                AbortOperation();
            WorkspaceEdit.StopEditing(saveChanges);
            if (map is MapClass m)
                m.SelectionChanged -= MapSelectionChanged;
            ClearSketch();
            Refresh();
            state = esriEngineEditState.esriEngineStateNotEditing;
            workspace = null;
            map = null;
            targetLayer = null;
            currentTask = null;
            stopEditing?.Invoke(saveChanges);
        }

        public void EnableUndoRedo(bool Enabled) => undoRedo = Enabled;

        public void StartOperation()
        {
            if (!Editing)
                throw new InvalidOperationException("no edit session is running");
            WorkspaceEdit.StartEditOperation();
            inOperation = true;
        }

        /// <summary>
        /// The menuText argument is ignored here; in the engine it names the operation as it is
        /// offered for undo and redo.
        /// </summary>
        public void StopOperation(string menuText)
        {
            if (!inOperation)
                return;
            inOperation = false;
            WorkspaceEdit.StopEditOperation();
            Refresh();
        }

        public void AbortOperation()
        {
            if (!inOperation)
                return;
            inOperation = false;
            WorkspaceEdit.AbortEditOperation();
            Refresh();
        }

        // One edit operation around the action; it is aborted if the action fails.
        internal static void Operation(string name, Action action)
        {
            EngineEditorClass editor = new EngineEditorClass();
            editor.StartOperation();
            try
            {
                action();
            }
            catch
            {
                editor.AbortOperation();
                throw;
            }
            editor.StopOperation(name);
        }

        public IEngineEditTask CurrentTask
        {
            get => currentTask;
            set
            {
                if (value != currentTask)
                    SetTask(value);
            }
        }

        // Takes the first selected editable feature (of the target layer first) into the sketch.
        internal static void ModifySelected() => SetTask(tasks[1]);

        private static void SetTask(IEngineEditTask task)
        {
            currentTask = task;
            ClearSketch();
            if (task?.UniqueName == ModifyTask)
            {
                sketchFeature = SelectedEditableFeatures().OrderBy(f => f.Key == targetLayer ? 0 : 1).Select(f => f.Value).FirstOrDefault();
                sketch = sketchFeature?.ShapeCopy;
                if (sketch != null)
                    sketchType = sketch.GeometryType;
            }
            else
                sketchType = targetLayer?.FeatureClass?.ShapeType ?? esriGeometryType.esriGeometryNull;
            currentTaskChanged?.Invoke();
            Refresh();
        }

        public IFeatureLayer TargetLayer => targetLayer;

        /// <summary>
        /// The subtype argument is ignored in this stub, unlike the engine, where it sets the
        /// subtype given to features created in the target layer.
        /// </summary>
        public void SetTargetLayer(IFeatureLayer Layer, int subtype)
        {
            targetLayer = Layer;
            sketchType = Layer?.FeatureClass?.ShapeType ?? esriGeometryType.esriGeometryNull;
            if (currentTask?.UniqueName == CreateTask)
                ClearSketch();
            targetLayerChanged?.Invoke();
        }

        public IGeometry Geometry
        {
            get => sketch;
            set => sketch = value;
        }

        public esriGeometryType GeometryType
        {
            get => sketchType;
            set => sketchType = value;
        }

        public void SetEditLocation(int x, int y) => EditLocation = (map as IActiveView)?.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y);

        public void ModifySketch()
        {
            sketchModified?.Invoke();
            Refresh();
        }

        public void RefreshSketch() => Refresh();

        // A later point starts a new part (polylines and polygons).
        public void FinishSketchPart()
        {
            newPart = sketch != null;
            sketchModified?.Invoke();
        }

        // Adds a vertex: the first makes the sketch, of the sketch's geometry type.
        public void AddPoint(IPoint Point, bool allowUndo)
        {
            // The allowUndo argument is ignored here, while in the engine it decides whether
            // adding the vertex can be undone.
            IPoint p = new PointClass { X = Point.X, Y = Point.Y, SpatialReference = map?.SpatialReference };
            if (sketch == null || sketchType == esriGeometryType.esriGeometryPoint)
            {
                sketch = sketchType == esriGeometryType.esriGeometryPoint ? p
                    : sketchType == esriGeometryType.esriGeometryPolygon ? (IGeometry)new PolygonClass() : new PolylineClass();
                sketch.SpatialReference = p.SpatialReference;
                newPart = false;
            }
            if (sketch is IPointCollection points)
            {
                if (newPart && sketch is IGeometryCollection parts)
                {
                    IPointCollection part = sketch is IPolygon ? (IPointCollection)new RingClass() : new PathClass();
                    part.AddPoint(p);
                    parts.AddGeometry((IGeometry)part);
                }
                else
                    points.AddPoint(p);
            }
            newPart = false;
            ModifySketch();
        }

        public void FinishSketch()
        {
            if (!Editing || sketch == null || sketch.IsEmpty)
                return;
            IGeometry shape = sketch;
            (shape as IPolygon)?.Close();
            if (currentTask?.UniqueName == ModifyTask && sketchFeature != null)
            {
                IFeature feature = sketchFeature;
                Operation("Modify Feature", () =>
                {
                    feature.Shape = shape;
                    feature.Store();
                });
            }
            else if (currentTask?.UniqueName == CreateTask && targetLayer?.FeatureClass != null)
            {
                IFeature feature = null;
                Operation("Create Feature", () =>
                {
                    feature = targetLayer.FeatureClass.CreateFeature();
                    feature.Shape = shape;
                    feature.Store();
                });
                map.ClearSelection();
                map.SelectFeature(targetLayer, feature);
            }
            ClearSketch();
            sketchFinished?.Invoke();
            Refresh();
        }

        public ISymbol SnapSymbol
        {
            get => snapSymbol;
            set => snapSymbol = value;
        }

        public int SnapAgentCount => agents.Count;

        // In pixels.
        public double SnapTolerance
        {
            get => snapTolerance;
            set => snapTolerance = value;
        }

        public IEngineSnapAgent get_SnapAgent(int index) => agents[index];
        public void AddSnapAgent(IEngineSnapAgent snapAgent) => agents.Add(snapAgent);
        public void ClearSnapAgents() => agents.Clear();

        // Moves the point onto the nearest vertex or edge the agents find within the tolerance.
        public bool SnapPoint(IPoint Point)
        {
            double resolution = (map as MapClass)?.Display.Transformation.Resolution ?? 1;
            double tolerance = snapTolerance * resolution;
            IGeometry around = MapHelper.SearchShape(Point, tolerance);
            Nts.Coordinate best = null;
            foreach (IEngineFeatureSnapAgent agent in agents.OfType<IEngineFeatureSnapAgent>().Where(a => a.FeatureClass != null))
            {
                ISpatialFilter filter = new SpatialFilterClass { Geometry = around, SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects };
                IEnumerable<IGeometry> shapes = MapHelper.Features(agent.FeatureClass.Search(filter, false)).Select(f => f.Shape);
                Nts.Coordinate c = SnapSearch.Find(shapes, Point, tolerance, SnapSearch.FromHitType(agent.HitType));
                if (c != null && (best == null || c.Distance(new Nts.Coordinate(Point.X, Point.Y)) < best.Distance(new Nts.Coordinate(Point.X, Point.Y))))
                    best = c;
            }
            if (best == null)
                return false;
            Point.X = best.X;
            Point.Y = best.Y;
            return true;
        }

        // The feature layers of the map on the edited workspace.
        internal static IEnumerable<IFeatureLayer> EditableLayers()
        {
            if (map == null || workspace == null)
                return Enumerable.Empty<IFeatureLayer>();
            return MapHelper.Flatten(Enumerable.Range(0, map.LayerCount).Select(map.get_Layer)).OfType<IFeatureLayer>()
                .Where(l => (l.FeatureClass as IDataset)?.Workspace == workspace);
        }

        internal static List<KeyValuePair<IFeatureLayer, IFeature>> SelectedEditableFeatures()
        {
            List<KeyValuePair<IFeatureLayer, IFeature>> features = new List<KeyValuePair<IFeatureLayer, IFeature>>();
            foreach (IFeatureLayer layer in EditableLayers())
            {
                IEnumIDs ids = (layer as IFeatureSelection)?.SelectionSet?.IDs;
                int id;
                while (ids != null && (id = ids.Next()) >= 0)
                {
                    IFeature f = layer.FeatureClass.GetFeature(id);
                    if (f != null)
                        features.Add(new KeyValuePair<IFeatureLayer, IFeature>(layer, f));
                }
            }
            return features;
        }

        internal static IGeometry SketchOf(IMap shown) => shown == map ? sketch : null;

        private static void ClearSketch()
        {
            sketch = null;
            sketchFeature = null;
            newPart = false;
        }

        private static void Refresh() => (map as MapClass)?.Invalidate();
        private static void MapSelectionChanged() => selectionChanged?.Invoke();
    }

    public class EngineEditTaskClass : IEngineEditTask
    {
        internal EngineEditTaskClass(string uniqueName)
        {
            UniqueName = uniqueName;
        }

        public string UniqueName { get; }

        public void Deactivate()
        {
        }
    }
}
