// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Carto), written for this project: the interfaces and
// enums its code names, with the engine's inheritance and values. Indexed properties are a
// property with an indexer plus the get_X method.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public enum esriViewDrawPhase
    {
        esriNoPhases = 0,
        esriViewBackground = 1,
        esriViewGeography = 2,
        esriViewGeoSelection = 4,
        esriViewGraphics = 8,
        esriViewGraphicSelection = 16,
        esriViewForeground = 32,
        esriViewAll = 255
    }

    public interface ILayer
    {
        string Name { get; set; }
        bool Visible { get; set; }
        bool Valid { get; }
        double MinimumScale { get; set; }
        double MaximumScale { get; set; }
        IEnvelope AreaOfInterest { get; }
    }

    public interface ILayerGeneralProperties
    {
        string LayerDescription { get; set; }
    }

    public interface ICompositeLayer
    {
        int Count { get; }
        IndexedProperty<ILayer> Layer { get; }
        ILayer get_Layer(int Index);
    }

    public interface IGroupLayer : ILayer
    {
        void Add(ILayer Layer);
    }

    public interface IAnnotationLayer
    {
    }

    public interface IFeatureRenderer
    {
        ISymbol get_SymbolByFeature(IFeature Feature);
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
        bool Selectable { get; set; }
        IFeatureCursor Search(IQueryFilter QueryFilter, bool Recycling);
    }

    public interface IGeoFeatureLayer : IFeatureLayer
    {
        IFeatureRenderer Renderer { get; set; }
    }

    public interface IFeatureLayerDefinition
    {
        string DefinitionExpression { get; set; }
    }

    public interface IFeatureSelection
    {
        ISelectionSet SelectionSet { get; set; }
        ISymbol SelectionSymbol { get; set; }
        void Add(IFeature Feature);
        void Clear();
    }

    public interface IIdentify
    {
        IArray Identify(IGeometry pGeom);
    }

    public interface IRowIdentifyObject
    {
        IRow Row { get; }
    }

    public interface IFeatureIdentifyObj
    {
    }

    public interface IRasterLayer : ILayer
    {
        IRaster Raster { get; }
        void CreateFromRaster(IRaster Raster);
    }

    public interface IEnumLayer
    {
        ILayer Next();
        void Reset();
    }

    public interface ILayerFactoryHelper
    {
        IEnumLayer CreateLayersFromName(IName Name);
    }

    public interface ISelection
    {
    }

    public interface IEnumFeatureSetup
    {
        bool AllFields { get; set; }
    }

    public interface IMap
    {
        string Name { get; set; }
        int LayerCount { get; }
        ILayer get_Layer(int Index);
        IEnumLayer get_Layers(IUID uid, bool recursive);
        void AddLayer(ILayer Layer);
        void DeleteLayer(ILayer Layer);
        void ClearLayers();
        ISpatialReference SpatialReference { get; set; }
        double MapScale { get; set; }
        esriUnits MapUnits { get; }
        ISelection FeatureSelection { get; set; }
        int SelectionCount { get; }
        void SelectFeature(ILayer Layer, IFeature Feature);
        void ClearSelection();
    }

    public interface IElement
    {
        IGeometry Geometry { get; set; }
    }

    public interface ILineElement
    {
        ILineSymbol Symbol { get; set; }
    }

    public interface IMarkerElement
    {
        IMarkerSymbol Symbol { get; set; }
    }

    public interface ITextElement
    {
        string Text { get; set; }
        ITextSymbol Symbol { get; set; }
        bool ScaleText { get; set; }
    }

    public interface IGraphicsContainer
    {
        void AddElement(IElement Element, int zorder);
        void DeleteElement(IElement Element);
        void DeleteAllElements();
    }

    public interface IActiveView
    {
        IMap FocusMap { get; set; }
        IEnvelope Extent { get; set; }
        IEnvelope FullExtent { get; set; }
        IScreenDisplay ScreenDisplay { get; }
        IGraphicsContainer GraphicsContainer { get; }
        void Activate(int hWnd);
        void ContentsChanged();
        void Refresh();
        void PartialRefresh(esriViewDrawPhase phase, object Data, IEnvelope envelope);
    }

    public interface IViewManager
    {
    }

    public interface IInvalidArea
    {
    }

    public interface IMxdContents
    {
    }

    public interface IPageLayout
    {
    }

    public interface IMapDocument
    {
        IPageLayout PageLayout { get; }
        bool UsesRelativePaths { get; }
        IMap get_Map(int mapIndex);
        bool get_IsPresent(string sDocument);
        bool get_IsReadOnly(string sDocument);
        bool get_IsPasswordProtected(string sDocument);
        void Open(string sDocument, string bsPassword);
        void ReplaceContents(IMxdContents pObject);
        void SetActiveView(IActiveView ActiveView);
        void Save(bool bUseRelativePaths, bool bCreateThumnbail);
        void Close();
    }
}
