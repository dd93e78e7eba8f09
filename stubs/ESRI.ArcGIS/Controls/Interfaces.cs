// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the interfaces,
// enums and coclass interfaces its code names, with the engine's inheritance and values.
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Controls
{
    public enum esriEngineEditState
    {
        esriEngineStateNotEditing = 0,
        esriEngineStateEditing = 1,
        esriEngineStateEditingUnfocused = 2
    }

    public enum esriHookActions
    {
        /// <summary>
        /// ArcGIS Engine's esriHookActions has further values beyond these three, which this stub
        /// leaves out.
        /// </summary>
        esriHookActionsFlash = 0,
        esriHookActionsPan = 1,
        esriHookActionsZoom = 2
    }

    [Flags]
    public enum esriSnappingType
    {
        esriSnappingTypeNone = 0,
        esriSnappingTypePoint = 1,
        esriSnappingTypeEndpoint = 2,
        esriSnappingTypeVertex = 4,
        esriSnappingTypeEdge = 8,
        esriSnappingTypeMidpoint = 16,
        esriSnappingTypeIntersection = 32,
        esriSnappingTypeTangent = 64
    }

    public interface ITOCControl
    {
        void SetBuddyControl(object pBuddy);
    }

    public interface IHookHelper
    {
        /// <summary>
        /// Only three members are declared here, while ArcGIS Engine's IHookHelper has others too,
        /// such as the page layout.
        /// </summary>
        object Hook { get; set; }
        IActiveView ActiveView { get; }
        IMap FocusMap { get; }
    }

    public interface IHookHelper2 : IHookHelper
    {
        IExtensionManager ExtensionManager { get; }
    }

    public interface IHookActions
    {
        void DoActionOnMultiple(IArray geometries, esriHookActions action);
    }

    public interface IMapControl2
    {
        /// <summary>
        /// This is a subset of ArcGIS Engine's IMapControl2, which declares many more properties
        /// and methods.
        /// </summary>
        object Object { get; }
        IActiveView ActiveView { get; }
        IMap Map { get; set; }
        ITool CurrentTool { get; set; }
        esriUnits MapUnits { get; }
        ISpatialReference SpatialReference { get; set; }
        double MapScale { get; set; }
        string DocumentFilename { get; set; }
        ILayer get_Layer(int index);
        void AddLayerFromFile(string lyrPath, int toIndex);
        bool CheckMxFile(string fileName);
        void CenterAt(IPoint centerPoint);
        void FromMapPoint(IPoint pt, ref int x, ref int y);
        void FlashShape(IGeometry Shape, int nFlashes, int flashInterval, object Symbol);
    }

    public interface IMapControl3 : IMapControl2
    {
        object CustomProperty { get; set; }
    }

    public interface IMapControl4 : IMapControl3
    {
        bool AutoKeyboardScrolling { get; set; }
        bool AutoMouseWheel { get; set; }
    }

    public interface IMapControlDefault : IMapControl4
    {
    }

    public interface IPageLayoutControlDefault
    {
        IPageLayout PageLayout { get; set; }
    }

    public interface IToolbarMenu
    {
        void AddItem(object Item, int SubType, int index, bool beginGroup, esriCommandStyles Style);
        void SetHook(object hook);
        void PopupMenu(int x, int y, int hWndParent);
    }

    public interface IEngineEditTask
    {
        string UniqueName { get; }
        void Deactivate();
    }

    public interface IEngineEditor
    {
        /// <summary>
        /// This is a subset of ArcGIS Engine's IEngineEditor, which has further members.
        /// </summary>
        esriEngineEditState EditState { get; }
        IWorkspace EditWorkspace { get; }
        IMap Map { get; }
        IEngineEditTask CurrentTask { get; set; }
        int TaskCount { get; }
        IEngineEditTask get_Task(int index);
        IEngineEditTask GetTaskByUniqueName(string Name);
        void StartEditing(IWorkspace workspace, IMap Map);
        void StopEditing(bool saveChanges);
        void EnableUndoRedo(bool Enabled);
        void StartOperation();
        void StopOperation(string menuText);
        void AbortOperation();
    }

    // The coclass interface of EngineEditorClass: the code writes both new EngineEditor() (cast
    // back to EngineEditorClass) and EngineEditor x = new EngineEditorClass(), which only the COM
    // coclass form allows.
    [ComImport, Guid("4F3C8D3A-1E57-4B6A-9C2E-7A1D5B0E6F21"), CoClass(typeof(EngineEditorClass))]
    public interface EngineEditor : IEngineEditor
    {
    }

    public interface IEngineEditLayers
    {
        IFeatureLayer TargetLayer { get; }
        void SetTargetLayer(IFeatureLayer Layer, int subtype);
    }

    public interface IEngineEditSketch
    {
        IGeometry Geometry { get; set; }
        esriGeometryType GeometryType { get; set; }
        void SetEditLocation(int x, int y);
        void AddPoint(IPoint Point, bool allowUndo);
        void ModifySketch();
        void RefreshSketch();
        void FinishSketch();
        void FinishSketchPart();
    }

    public interface IEngineEditProperties
    {
        ISymbol SnapSymbol { get; set; }
    }

    /// <summary>
    /// This stub's interface declares no members, unlike ArcGIS Engine's IEngineSnapAgent, which
    /// has a name and a snap method.
    /// </summary>
    public interface IEngineSnapAgent
    {
    }

    public interface IEngineFeatureSnapAgent : IEngineSnapAgent
    {
        IFeatureClass FeatureClass { get; set; }
        esriGeometryHitPartType HitType { get; set; }
    }

    public interface IEngineSnapEnvironment
    {
        int SnapAgentCount { get; }
        double SnapTolerance { get; set; }
        IEngineSnapAgent get_SnapAgent(int index);
        void AddSnapAgent(IEngineSnapAgent snapAgent);
        void ClearSnapAgents();
        bool SnapPoint(IPoint Point);
    }

    public interface ISnappingResult
    {
        IPoint Location { get; }
    }

    public interface IPointSnapper
    {
        ISnappingResult Snap(IPoint Point);
        void ClearCache();
    }

    public interface ISnappingEnvironment
    {
        bool Enabled { get; set; }
        int Tolerance { get; set; }
        esriSnappingType SnappingType { get; set; }
        IPointSnapper PointSnapper { get; }
    }

    public interface ISnappingFeedback
    {
        void Initialize(object hook, ISnappingEnvironment snappingEnv, bool displaySnapTip);
        void Update(ISnappingResult result, int hDC);
        void Refresh(int hDC);
    }

    // Coclass interfaces the code names as types.
    public interface ControlsClearSelectionCommand : ICommand
    {
    }

    public interface ControlsEditingEditTool : ICommand, ITool
    {
    }
}
