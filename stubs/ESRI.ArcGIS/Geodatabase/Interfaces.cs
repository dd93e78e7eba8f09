// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: the interfaces
// its code calls, with the engine's inheritance. Indexed properties are a property with an
// indexer plus the get_X/set_X methods.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>
    /// This has fewer members than the engine's IWorkspace, which also has ConnectionProperties and
    /// WorkspaceFactory.
    /// </summary>
    public interface IWorkspace
    {
        string PathName { get; }
        IEnumDataset get_Datasets(esriDatasetType DatasetType);
        esriWorkspaceType Type { get; }
        void ExecuteSQL(string sqlStmt);
    }

    public interface IFeatureWorkspace
    {
        IQueryDef CreateQueryDef();
        IFeatureClass OpenFeatureClass(string Name);
    }

    public interface IWorkspaceEdit
    {
        void StartEditing(bool withUndoRedo);
        void StopEditing(bool saveEdits);
        bool IsBeingEdited();
        void StartEditOperation();
        void StopEditOperation();
        void AbortEditOperation();
        void UndoEditOperation();
        void RedoEditOperation();
        void HasUndos(ref bool hasUndos);
        void HasRedos(ref bool hasRedos);
    }

    public interface IWorkspaceFactory
    {
        IWorkspace OpenFromFile(string fileName, int hWnd);
    }

    public interface IDataset
    {
        string Name { get; }
        string BrowseName { get; }
        IWorkspace Workspace { get; }
        IName FullName { get; }
    }

    public interface IEnumDataset
    {
        IDataset Next();
        void Reset();
    }

    /// <summary>
    /// This is empty here, whereas the engine's IFeatureDataset declares members of its own, such
    /// as Subsets.
    /// </summary>
    public interface IFeatureDataset : IDataset
    {
    }

    public interface IGeoDataset
    {
        ISpatialReference SpatialReference { get; }
        IEnvelope Extent { get; }
    }

    public interface IDomain
    {
        string Name { get; set; }
    }

    public interface ICodedValueDomain
    {
        int CodeCount { get; }
        string get_Name(int index);
        object get_Value(int index);
    }

    public interface IField
    {
        string Name { get; }
        string AliasName { get; }
        esriFieldType Type { get; }
        IDomain Domain { get; }
        bool Editable { get; }
        bool IsNullable { get; }
    }

    public interface IFields
    {
        int FieldCount { get; }
        IndexedProperty<IField> Field { get; }
        IField get_Field(int index);
        int FindField(string Name);
        int FindFieldByAliasName(string Name);
    }

    public interface IClass
    {
        IFields Fields { get; }
        string OIDFieldName { get; }
        int FindField(string Name);
    }

    public interface IObjectClass : IClass
    {
        string AliasName { get; }
    }

    public interface IRowBuffer
    {
        IFields Fields { get; }
        IndexedProperty<object> Value { get; }
        object get_Value(int index);
        void set_Value(int index, object value);
    }

    public interface IRow : IRowBuffer
    {
        bool HasOID { get; }
        int OID { get; }
        ITable Table { get; }
        void Store();
        void Delete();
    }

    public interface IObject : IRow
    {
        IObjectClass Class { get; }
    }

    public interface IFeature : IObject
    {
        IGeometry Shape { get; set; }
        IGeometry ShapeCopy { get; }
    }

    public interface IFeatureBuffer : IRowBuffer
    {
        IGeometry Shape { get; set; }
    }

    public interface IFeatureEdit
    {
        ISet Split(IGeometry geometry);
        void SplitAttributes(IFeature feature);
    }

    public interface ICursor
    {
        IRow NextRow();
    }

    /// <summary>
    /// The engine's IFeatureCursor also has DeleteFeature, Fields and FindField.
    /// </summary>
    public interface IFeatureCursor
    {
        IFeature NextFeature();
        void UpdateFeature(IFeature Object);
        object InsertFeature(IFeatureBuffer buffer);
        void Flush();
    }

    public interface IQueryFilter
    {
        string WhereClause { get; set; }
    }

    public interface ISpatialFilter : IQueryFilter
    {
        IGeometry Geometry { get; set; }
        esriSpatialRelEnum SpatialRel { get; set; }
    }

    public interface IQueryDef
    {
        string Tables { get; set; }
        string SubFields { get; set; }
        string WhereClause { get; set; }
        ICursor Evaluate();
    }

    /// <summary>
    /// The engine's ITable also has CreateRow, GetRow, Update and Insert.
    /// </summary>
    public interface ITable : IClass
    {
        ICursor Search(IQueryFilter QueryFilter, bool Recycling);
        int RowCount(IQueryFilter QueryFilter);
        void DeleteSearchedRows(IQueryFilter QueryFilter);
    }

    /// <summary>
    /// The engine's IFeatureClass also has ShapeFieldName.
    /// </summary>
    public interface IFeatureClass : IObjectClass
    {
        esriGeometryType ShapeType { get; }
        esriFeatureType FeatureType { get; }
        IFeatureDataset FeatureDataset { get; }
        IFeature CreateFeature();
        IFeatureBuffer CreateFeatureBuffer();
        IFeature GetFeature(int ID);
        int FeatureCount(IQueryFilter QueryFilter);
        IFeatureCursor Search(IQueryFilter filter, bool Recycling);
        IFeatureCursor Update(IQueryFilter filter, bool Recycling);
        IFeatureCursor Insert(bool useBuffering);
    }

    public interface IEnumIDs
    {
        int Next();
        void Reset();
    }

    public interface ISelectionSet
    {
        int Count { get; }
        IEnumIDs IDs { get; }
        void Add(int OID);
        void AddList(int Count, ref int OIDList);
        void RemoveList(int Count, ref int OIDList);
        void Search(IQueryFilter QueryFilter, bool Recycling, out ICursor Cursor);
    }

    public interface IEnumFeature
    {
        IFeature Next();
        void Reset();
    }

    public interface IEnumGeometryBind
    {
        void BindGeometrySource(IQueryFilter outputFilter, object Source);
    }

    public interface ITableSort
    {
        ITable Table { get; set; }
        string Fields { get; set; }
        IQueryFilter QueryFilter { get; set; }
        ICursor Rows { get; }
        void set_Ascending(string Field, bool value);
        void Sort(ITrackCancel TrackCancel);
    }

    /// <summary>
    /// This has no members here, unlike the engine's IRaster, which has members such as
    /// ResampleMethod.
    /// </summary>
    public interface IRaster
    {
    }

    public interface IRasterDataset
    {
        IRaster CreateDefaultRaster();
    }

    public interface IFeatureConstruction
    {
        void AutoCompleteFromGeometries(IFeatureClass pFeatureClass, IEnvelope processingBounds, IEnumGeometry pGeometries,
            IInvalidArea invalidArea, double clusterTolerance, IWorkspace selectionWorkspace, out ISelectionSet ppRowSet);
    }
}
