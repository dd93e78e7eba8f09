// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the engine editor
// (every instance is a view of the one edit session).
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Controls
{
    public class EngineEditorClass : EngineEditor, IEngineEditLayers, IEngineEditSketch, IEngineEditProperties, IEngineSnapEnvironment
    {
        public esriEngineEditState EditState => throw new NotImplementedException("stage 2");
        public IWorkspace EditWorkspace => throw new NotImplementedException("stage 2");
        public IMap Map => throw new NotImplementedException("stage 2");
        public IEngineEditTask CurrentTask { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public int TaskCount => throw new NotImplementedException("stage 2");
        public IEngineEditTask get_Task(int index) => throw new NotImplementedException("stage 2");
        public IEngineEditTask GetTaskByUniqueName(string Name) => throw new NotImplementedException("stage 2");
        public void StartEditing(IWorkspace workspace, IMap Map) => throw new NotImplementedException("stage 2");
        public void StopEditing(bool saveChanges) => throw new NotImplementedException("stage 2");
        public void EnableUndoRedo(bool Enabled) => throw new NotImplementedException("stage 2");
        public void StartOperation() => throw new NotImplementedException("stage 2");
        public void StopOperation(string menuText) => throw new NotImplementedException("stage 2");
        public void AbortOperation() => throw new NotImplementedException("stage 2");

        public IFeatureLayer TargetLayer => throw new NotImplementedException("stage 2");
        public void SetTargetLayer(IFeatureLayer Layer, int subtype) => throw new NotImplementedException("stage 2");

        public IGeometry Geometry { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public esriGeometryType GeometryType { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public void SetEditLocation(int x, int y) => throw new NotImplementedException("stage 2");
        public void ModifySketch() => throw new NotImplementedException("stage 2");
        public void RefreshSketch() => throw new NotImplementedException("stage 2");
        public void FinishSketch() => throw new NotImplementedException("stage 2");
        public void FinishSketchPart() => throw new NotImplementedException("stage 2");

        public ISymbol SnapSymbol { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }

        public int SnapAgentCount => throw new NotImplementedException("stage 2");
        public double SnapTolerance { get => throw new NotImplementedException("stage 2"); set => throw new NotImplementedException("stage 2"); }
        public IEngineSnapAgent get_SnapAgent(int index) => throw new NotImplementedException("stage 2");
        public void AddSnapAgent(IEngineSnapAgent snapAgent) => throw new NotImplementedException("stage 2");
        public void ClearSnapAgents() => throw new NotImplementedException("stage 2");
        public bool SnapPoint(IPoint Point) => throw new NotImplementedException("stage 2");
    }
}
