/*
 * Shows the attribute rows of one feature layer in a DevExpress grid inside a dockable panel, and
 * keeps the grid's row selection in step with the layer's map selection in both directions. On
 * Load, the designer-wired UCAttribute_Form_Load runs first: it sets the where clause, caches
 * every matching OID in objectids, starts the edit-state timer and copies the map selection into
 * the grid. InitUI then runs: it builds DataTable columns from the feature class fields and starts
 * a task that fills the table. After that, grid selection changes are pushed into the layer's
 * ISelectionSet, and map selection changes are pulled back into grid rows by looking up each OID's
 * position in objectids or Filteredids. Toolbar buttons select, invert, clear, zoom, delete, page
 * and reload; platform messages patch single loaded rows. Closing stops the timer and detaches the
 * map and platform handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using KGIS.Framework.Maps;
using KGIS.Framework.Platform;
using KGIS.Framework.Platform.Entity;
using KGIS.Framework.Platform.Helper;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using KGIS.Framework.Utils.Interface;
using KGIS.Framework.Views;
using System.Runtime.InteropServices;
using DockStyle = KGIS.Framework.Views.DockStyle;

namespace Elrozo.Plugin.MapView.Views
{
    public partial class ViewAttrTable : UserControl, IDockPanel2
    {

        public static bool selectbox;
        private const string obj = "OBJECTID";

        /// <summary>
        /// The layer whose FeatureClass supplies the columns and rows, and whose IFeatureSelection
        /// supplies the selection set that every selection method reads and writes.
        /// </summary>
        public IFeatureLayer CurFeatureLayer
        {
            get { return _curFeatureLayer; }
            set { _curFeatureLayer = value; }
        }

        /// <summary>
        /// Supplies FocusMap, used to clear the selection, and ActiveView, used for redraws and for
        /// the zoom extent.
        /// </summary>
        public IHookHelper M_hookHelper
        {
            get { return _hookHelper; }
            set { _hookHelper = value; }
        }

        /// <summary>
        /// Where clause applied to the cursor queries. UCAttribute_Form_Load overwrites it with
        /// "1=1" or with the layer's definition expression, so a value set before Load does not
        /// survive.
        /// </summary>
        public string DefinitionQueryWhere
        {
            get { return definitionQueryWhere; }
            set { definitionQueryWhere = value; }
        }

        public ViewAttrTable(IFeatureLayer featureLayer, IHookHelper m_hookHelper)
        {
            InitializeComponent();
            // GridLocalizer.Active is a static setting, so it switches the captions of every
            // DevExpress grid in the process, not only this one.
            DevExpress.XtraGrid.Localization.GridLocalizer.Active = new
               KGIS.Framework.DevLocalizationCHS.DxperienceXtraGridLocalizationCHS();
            // IDockPanel2 layout values: the panel may dock left, right or bottom, starts at the
            // bottom, and floats at 1030×660.
            DockAreas = DockStyle.Left | DockStyle.Right | DockStyle.Bottom;
            FloatSize = new Size(1030, 660);
            DockWidth = 660;
            DockHeight = 380;
            DefaultArea = DockStyle.Bottom;
            ShowCloseButton = true;
            ShowAutoHideButton = false;
            IsShowInMap = true;
            // LoadData also puts this title into its completion message.
            Title = "属性表_" + featureLayer.Name;
            // This captured map service is used only by the double-click handler. The other
            // methods read MapsManager.Instance.MapService directly.
            _mapService = MapsManager.Instance.MapService;
            _curFeatureLayer = featureLayer;
            _hookHelper = m_hookHelper;
            // InitializeComponent has already attached UCAttribute_Form_Load to Load. Handlers run
            // in the order they were attached, so that one runs first and sets
            // definitionQueryWhere before InitUI counts and loads the rows.
            this.Load += ViewAttrTable_Load;
            this.gridView1.PopupMenuShowing += new PopupMenuShowingEventHandler(GridView1_PopupMenuShowing);
            // This platform subscription is removed in gridControl1_ControlRemoved, which runs
            // when CloseViewHandler is raised.
            Platform.Instance.NotifyMsgEven2 += Instance_NotifyMsgEven2;
            // The lambda passes a null ControlEventArgs, which the cleanup method never reads.
            this.CloseViewHandler += (s, e) => gridControl1_ControlRemoved(s, null);
        }

        /// <summary>
        /// Handles "RefreshViewAttrTable" messages. It finds the loaded row with the same OBJECTID
        /// and copies the edited values into it, so the grid matches an edit made elsewhere. The
        /// content may be an IFeature or a DataRow, and each kind takes its own copy path.
        /// </summary>
        private void Instance_NotifyMsgEven2(NotifyMsgPackage msg)
        {
            if (msg.MsgType == "RefreshViewAttrTable")
            {
                // With no rows loaded there is nothing to patch, and the grid is not rebound.
                if (Data != null && Data.Rows.Count != 0)
                {
                    //对属性表的操作
                    if (msg.Content is IFeature)
                    {
                        //数据表刷新，保持表内容同编辑内容统一
                        IFeature pFeature = msg.Content as IFeature;
                        //获取要素OID字段索引
                        int fieldIndex = pFeature.Fields.FindField("OBJECTID");
                        int OID = Convert.ToInt32(pFeature.get_Value(fieldIndex));
                        // DataTable.Select takes an expression; OID 42 gives "OBJECTID=42".
                        string selectFilter = string.Format("OBJECTID={0}", OID);
                        DataRow[] pDataRow = Data.Select(selectFilter);
                        // The first row with this OID is updated; a feature that is not loaded,
                        // such as a new one, has no row to update.
                        if (pDataRow.Length == 0)
                            return;
                        DataRow datarow = pDataRow[0];
                        // Fields are copied by name. Unlike the DataRow branch, there is no
                        // Contains check here, so every field that is not skipped must have a
                        // column of the same name in Data.
                        for (int i = 0; i < pFeature.Fields.FieldCount; i++)
                        {
                            string name = pFeature.Fields.Field[i].Name;

                            // The names are upper-cased, and any name containing SHAPE is skipped
                            // (for example SHAPE_Length too). This is a wider rule than
                            // ConstructColumn's EndsWith test, which does create a column for
                            // SHAPE_Length.
                            if (name.ToUpper() == "OBJECTID" || name.ToUpper().Contains("SHAPE"))
                            {
                                continue;
                            }

                            // The value is written as the feature returns it. The DataTable
                            // converts it to the column type, or throws if it cannot.
                            datarow[name] = pFeature.Value[i];
                        }
                    }
                    else if (msg.Content is DataRow)//数据表刷新，保持表内容同编辑内容统一
                    {
                        //根据DataRow要素记录OID查找改行
                        DataRow pDataRow = msg.Content as DataRow;
                        //获取要素OID字段索引
                        int oid = Convert.ToInt32(pDataRow["OBJECTID"]);
                        string selectFilter = string.Format("OBJECTID={0}", oid);
                        // Only the first matching row is patched, and no rows means no change.
                        DataRow[] values = Data.Select(selectFilter);
                        if (values.Length == 0)
                            return;
                        // The loop walks the source row's columns. Columns the local table lacks
                        // are ignored.
                        for (int i = 0; i < pDataRow.Table.Columns.Count; i++)
                        {
                            string name = pDataRow.Table.Columns[i].ColumnName;
                            if (name.ToUpper() == "OBJECTID" || name.ToUpper().Contains("SHAPE"))
                            {
                                continue;
                            }
                            else if (values[0].Table.Columns.Contains(name))
                            {
                                Type type = Data.Columns[name].DataType;
                                // A non-blank source value is converted to the target column's
                                // type. For example, text "12" going into an Int32 column is
                                // stored as 12, and into a String column as "12".
                                if (type.Name == "String" && pDataRow[name] != null && !string.IsNullOrWhiteSpace(pDataRow[name].ToString()))
                                {
                                    values[0][name] = pDataRow[name].ToString();
                                    continue;
                                }
                                else if (type.Name == "Int32" && pDataRow[name] != null && !string.IsNullOrWhiteSpace(pDataRow[name].ToString()))
                                {
                                    values[0][name] = Convert.ToInt32(pDataRow[name]);
                                    continue;
                                }
                                else if (type.Name == "Int16" && pDataRow[name] != null && !string.IsNullOrWhiteSpace(pDataRow[name].ToString()))
                                {
                                    values[0][name] = Convert.ToInt16(pDataRow[name]);
                                    continue;
                                }
                                else if (type.Name == "Double" && pDataRow[name] != null && !string.IsNullOrWhiteSpace(pDataRow[name].ToString()))
                                {
                                    values[0][name] = Convert.ToDouble(pDataRow[name]);
                                    continue;
                                }
                                else
                                {
                                    // A null or blank value aimed at a numeric column (Int32,
                                    // Int16, Double, Decimal) leaves the old value in place. Any
                                    // other column type, such as String or DateTime, takes the
                                    // source value as-is, so blank text does overwrite a string
                                    // cell.
                                    if (type.Name == "Int32" || type.Name == "Int16" || type.Name == "Double" || type.Name == "Decimal")
                                        continue;

                                    values[0][name] = pDataRow[name];
                                }
                            }
                        }

                    }
                    // Rebinding the same table and calling Refresh repaints the grid with the
                    // patched values.
                    this.gridControl1.DataSource = Data;
                    this.gridControl1.Refresh();
                }
            }
        }

        /// <summary>
        /// 去掉属性表菜单中的分组选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GridView1_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            // Acts only on the column-header menu. Items whose caption contains the grouping word
            // are removed.
            if (e.MenuType == DevExpress.XtraGrid.Views.Grid.GridMenuType.Column)
            {
                // The cast assumes the column menu is a DXSubMenuItem. The Where query reads Items
                // lazily, so the matches are copied into removeItems before anything is removed.
                IEnumerable<DXMenuItem> subEnu = ((DXSubMenuItem)e.Menu).Items.Where(f => f.Caption.Contains("分组"));
                List<DXMenuItem> removeItems = new List<DXMenuItem>();

                foreach (DXMenuItem item in subEnu)
                {
                    removeItems.Add(item);
                }

                foreach (DXMenuItem item in removeItems)
                {
                    ((DXSubMenuItem)e.Menu).Items.Remove(item);
                }
            }
        }


        /// <summary>
        /// Incremented once for each matched OID in PSelectedSynchronizeGridView;
        /// BarEditItemTextBind then shows it as the selected count.
        /// </summary>
        private int SelectCount = 0;
        /// <summary>
        /// The number of features matching definitionQueryWhere, counted once by InitUI.
        /// LastItemClick compares it with the loaded row count to decide whether to reload
        /// everything.
        /// </summary>
        private int GridViewDataRowCounts = 0;
        /// <summary>
        /// The grid's only data source. Its columns are built once by ConstructColumn, and each
        /// keeps ExtendedProperties["index"], the field's position in the feature class, which the
        /// row loaders read values by.
        /// </summary>
        private DataTable Data = new DataTable();
        /// <summary>
        /// The denominator for LoadData's progress percentage, set from RowCount with the same
        /// where clause.
        /// </summary>
        private int Count = 0;
        /// <summary>
        /// Scratch row and feature shared by several cursor loops. Each loop overwrites them, so
        /// they hold whatever the last loop left.
        /// </summary>
        private DataRow pDataRow = null;
        private IFeature pFeature = null;
        public bool isEngineEditing = true;

        #region 主窗口属性表

        /// <summary>
        /// Page number for QueryFeatureData, starting at 1. Page k covers OBJECTID values from
        /// (k-1)*indexmultiple to k*indexmultiple-1.
        /// </summary>
        private int currentIndex = 1;
        /// <summary>
        /// Row count after the last page load; it stays -1 until QueryFeatureData runs.
        /// gridView1_TopRowChanged uses it to spot when the user nears the end of the loaded rows.
        /// </summary>
        private int currentCount = -1;
        /// <summary>
        /// Hit info from the last mouse-down. The double-click handler reads it to check that the
        /// click landed in a cell.
        /// </summary>
        GridHitInfo hInfo = new GridHitInfo();
        /// <summary>
        /// OIDs matching the where clause, in cursor order. The selection code treats position i as
        /// DataTable row i when it calls GetRowHandle, so this list is rebuilt each time Data is
        /// reloaded with the same filter, as RefreshingClick does.
        /// </summary>
        private List<int> objectids = new List<int>();
        /// <summary>
        /// OIDs of the rows that pass the grid's filter, in displayed order, rebuilt by
        /// GetAllFilteredOid. Position i is used as row handle i.
        /// </summary>
        private List<int> Filteredids = new List<int>();
        /// <summary>
        /// Page size in OIDs. Page 2 queries OBJECTID BETWEEN 1000 and 1999.
        /// </summary>
        private int indexmultiple = 1000;
        private IMapService _mapService = null;
        private string definitionQueryWhere = string.Empty;
        private IFeatureLayer _curFeatureLayer = null;
        #endregion
        IHookHelper _hookHelper = null;

        private void ViewAttrTable_Load(object sender, EventArgs e)
        {
            // This runs after UCAttribute_Form_Load, because it was attached to Load later.
            InitUI();
        }
        /// <summary>
        /// 绑定要素表数据到DataTable
        /// </summary>
        public void InitUI()
        {
            // Without a layer nothing is bound, and no loading starts.
            if (_curFeatureLayer == null)
                return;
            // Enables paging: when the user scrolls near the last loaded row, the next page of
            // OIDs is appended.
            this.gridView1.TopRowChanged += new EventHandler(gridView1_TopRowChanged);
            // Walks a full cursor to count the features matching definitionQueryWhere. The count
            // feeds the "selected/total" text and LastItemClick.
            GridViewDataRowCounts = GetDataCount();
            ConstructColumn(_curFeatureLayer.FeatureClass.Fields);
            this.gridControl1.DataSource = Data;
            // Starts the background load once. A later call reuses the task that already exists.
            InitWordInfos(null);
            // Before any rows are selected this reads "(0/N" plus the selected-count suffix, where
            // N is the total from GetDataCount.
            this.barEditItem3.EditValue = "(" + this.gridView1.GetSelectedRows().Length.ToString() + "/" + GridViewDataRowCounts.ToString() + "已选择)";

            IDataset pDataSet = _curFeatureLayer.FeatureClass as IDataset;
            // A platform message is sent only for a dataset named DLTBBG, and only when the
            // platform runs as the data-processing system type.
            if (pDataSet != null && pDataSet.Name == "DLTBBG" && Platform.Instance.SystemType == SystemTypeEnum.数据处理)
            {
                Platform.Instance.SendMsg(new NotifyMsgPackage() { Content = "GetTBBGDetail", MsgType = "GetTBBGDetail" });
            }

        }

        /// <summary>
        /// 初始化词典
        /// </summary>
        /// <param name="state"></param>
        public void InitWordInfos(object state)
        {
            // The null check means repeated calls start only one load. The state argument is
            // ignored.
            if (_wordsCacheDelayTask == null)
            {
                _wordsCacheDelayTask = GetWordsTask();
            }
        }
        private Task<List<DataTable>> _wordsCacheDelayTask;
        /// <summary>
        /// LoadDatas runs on the thread pool and adds up to 101 rows. The await then resumes on the
        /// caller's synchronization context, where LoadData clears Data and loads every matching
        /// row. The list returned by LoadDatas is discarded, and this method always returns null.
        /// </summary>
        private async Task<List<DataTable>> GetWordsTask()
        {
            await Task.Run(() =>
            {
                return LoadDatas();
            });
            // LoadData clears Data before filling it, so the rows LoadDatas added are replaced,
            // not duplicated.
            LoadData();
            return null;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private List<DataTable> LoadDatas()
        {
            // These two global switches turn off the WinForms cross-thread check and DevExpress
            // threading detection. They are set because this method adds rows to the grid-bound
            // DataTable from a thread-pool thread.
            System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
            CurrencyDataController.DisableThreadingProblemsDetection = true;
            ITable pTable = _curFeatureLayer.FeatureClass as ITable;
            // A recycling cursor (true) reuses one row object, so each value is copied out before
            // NextRow is called again.
            ICursor Cursor = pTable.Search(null, true);
            IRow pRow = null;
            while ((pRow = Cursor.NextRow()) != null)
            {
                DataRow dr = Data.NewRow();
                for (int j = 0; j < Data.Columns.Count; j++)
                {
                    // Values are read by the field index stored on each column, so fields skipped
                    // by ConstructColumn do not shift the mapping.
                    object obj_value = pRow.get_Value((int)Data.Columns[j].ExtendedProperties["index"]);
                    // A null value leaves the cell at its default, DBNull.
                    if (obj_value == null)
                    {
                        continue;
                    }
                    else
                    {
                        // A value whose text contains this fixed date marker is stored as DBNull,
                        // so the cell shows empty.
                        if (obj_value.ToString().Contains("1899/12/30 0:00:00"))
                        {
                            obj_value = DBNull.Value;
                        }
                        dr[j] = obj_value;
                    }
                }

                Data.Rows.Add(dr);
                // The check comes after the add, so loading stops once the 101st row is in Data.
                if (Data.Rows.Count > 100)
                    return null;//数量限制
            }
            return null;
        }

        /// <summary>
        /// 构造字段
        /// </summary>
        private void ConstructColumn(IFields fields)
        {
            // Null fields produce no columns.
            if (fields != null)
            {
                for (int i = 0; i < fields.FieldCount; i++)
                {
                    IField field = fields.get_Field(i);

                    // Only names ending in SHAPE are skipped. "SHAPE" is dropped, but
                    // "SHAPE_Length" becomes a column.
                    if (field.Name.ToUpper().EndsWith("SHAPE"))
                    {
                        continue;
                    }

                    DataColumn dc = new DataColumn();
                    // The row loaders read this index to pull values from the right feature-class
                    // field.
                    dc.ExtendedProperties.Add("index", i);
                    dc.ColumnName = field.Name;
                    dc.Caption = field.AliasName;
                    // Date becomes DateTime, Double and Single become double, Integer becomes int,
                    // SmallInteger becomes short, and String becomes string. OID, GUID, Blob and
                    // the other types keep the DataColumn default, string.
                    switch (field.Type)
                    {
                        case esriFieldType.esriFieldTypeBlob:
                            break;
                        case esriFieldType.esriFieldTypeDate:
                            dc.DataType = typeof(System.DateTime);
                            break;
                        case esriFieldType.esriFieldTypeDouble:
                            dc.DataType = typeof(double);
                            break;
                        case esriFieldType.esriFieldTypeGeometry:
                            break;
                        case esriFieldType.esriFieldTypeGlobalID:
                            break;
                        case esriFieldType.esriFieldTypeGUID:
                            break;
                        case esriFieldType.esriFieldTypeInteger:
                            dc.DataType = typeof(int);
                            break;
                        case esriFieldType.esriFieldTypeOID:
                            break;
                        case esriFieldType.esriFieldTypeRaster:
                            break;
                        case esriFieldType.esriFieldTypeSingle:
                            dc.DataType = typeof(double);
                            break;
                        case esriFieldType.esriFieldTypeSmallInteger:
                            dc.DataType = typeof(short);
                            break;
                        case esriFieldType.esriFieldTypeString:
                            dc.DataType = typeof(string);
                            break;
                        case esriFieldType.esriFieldTypeXML:
                            break;
                        default:
                            break;
                    }
                    // Non-editable fields, such as the OID, give read-only columns. The designer
                    // also makes the whole grid view non-editable.
                    dc.ReadOnly = !field.Editable;
                    // A repeated column name keeps only its first field, so a second call to this
                    // method adds no duplicate columns.
                    if (!Data.Columns.Contains(dc.ColumnName))
                    {
                        Data.Columns.Add(dc);
                    }
                    ComReleaser.ReleaseCOMObject(field);
                }
            }
        }

        /// <summary>
        /// Appends one page of features to Data. For currentIndex 2, begin is 1000 and end is 1999.
        /// With where "1=1" the filter reads "OBJECTID BETWEEN 1000 and 1999 and 1=1".
        /// </summary>
        public void QueryFeatureData(int currentIndex)
        {
            int beginIndex = ((currentIndex - 1) * indexmultiple);
            int endIndex = (currentIndex * indexmultiple - 1);
            IQueryFilter pQueryFilter = new QueryFilterClass();
            string strFilter = string.Format("{0} BETWEEN {1} and {2}", "OBJECTID", beginIndex, endIndex);
            if (!string.IsNullOrWhiteSpace(this.definitionQueryWhere))
            {
                strFilter = string.Format("{0} and {1}", strFilter, this.definitionQueryWhere);
            }
            pQueryFilter.WhereClause = strFilter;
            IFeatureCursor fc = _curFeatureLayer.Search(pQueryFilter, true);
            while ((pFeature = fc.NextFeature()) != null)
            {
                pDataRow = Data.NewRow();
                int m = 0;
                int n = 0;
                // m and n both advance once per pass, including a pass that meets a shape field.
                // So n equals the feature-class position of the field just checked, while j
                // advances only for fields that are not shape. This lines up only when Data's
                // columns are exactly the non-shape fields in order.
                for (int j = 0; j < Data.Columns.Count; j++)
                {
                    IField pfield = _curFeatureLayer.FeatureClass.Fields.get_Field(m++);
                    if (!pfield.Name.ToUpper().EndsWith("SHAPE"))
                    {
                        pDataRow[j] = pFeature.get_Value(n);
                    }
                    else
                    {
                        // Decrementing j keeps the DataTable column in place while m and n move
                        // past a shape field, which ConstructColumn leaves out by the same rule.
                        j--;
                    }
                    n++;
                }
                Data.Rows.Add(pDataRow);
            }
            ComReleaser.ReleaseCOMObject(fc);
            // The scroll handler compares visible rows against this count to trigger the next
            // page.
            this.currentCount = this.Data.Rows.Count;
        }


        /// <summary>
        /// Reloads every row matching definitionQueryWhere on the calling thread, behind an opaque
        /// overlay, and updates the progress bar as it goes.
        /// </summary>
        public void LoadData()
        {
            try
            {
                // Any overlay already shown is hidden before a new one covers this control at
                // level 50.
                OpaqueLayerHelper.HideOpaqueLayer();
                OpaqueLayerHelper.ShowOpaqueLayer(this, 50, true);
                IQueryFilter pQueryFilter = new QueryFilterClass();
                pQueryFilter.WhereClause = definitionQueryWhere;
                ITable pTable = _curFeatureLayer.FeatureClass as ITable;
                Data.Rows.Clear();
                // RowCount with the same filter gives the progress denominator.
                this.Count = pTable.RowCount(pQueryFilter);
                ICursor cursor = pTable.Search(pQueryFilter, true);
                IRow pRow = null;
                while ((pRow = cursor.NextRow()) != null)
                {
                    DataRow dr = Data.NewRow();
                    for (int j = 0; j < Data.Columns.Count; j++)
                    {
                        object obj_value = pRow.get_Value((int)Data.Columns[j].ExtendedProperties["index"]);
                        if (obj_value == null)
                        {
                            continue;
                        }
                        else
                        {
                            if (obj_value.ToString().Contains("1899/12/30 0:00:00"))
                            {
                                obj_value = DBNull.Value;
                            }
                            dr[j] = obj_value;
                        }
                    }
                    Data.Rows.Add(dr);

                    // Progress updates every 1000 rows and on the last row. With Count 2500, the
                    // bar reads 40 at 1000 rows, 80 at 2000 and 100 at 2500. DoEvents lets the UI
                    // repaint during the loop.
                    if (Data.Rows.Count % 1000 == 0 || Data.Rows.Count == Count)
                    {
                        loadProgress.EditValue = Math.Floor((double)Data.Rows.Count / Count * 100);
                        Application.DoEvents();
                    }
                }

                Platform.Instance.OutputMsg(string.Format("{0}属性表加载完成，共{1}条记录", Title, Data.Rows.Count));
                OpaqueLayerHelper.HideOpaqueLayer();

                // The position box shows 1 when rows exist and 0 when the result is empty.
                barEditItem1.EditValue = 1;
                if (Data.Rows.Count == 0)
                {
                    barEditItem1.EditValue = 0;
                }
            }
            catch (Exception ex_)
            {
                // Failures are only logged; callers see no exception.
                LogAPI.Debug("属性表数据加载失败，原因如下：" + ex_.Message);
            }
        }



        /// <summary>
        /// 滚动后获取数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void gridView1_TopRowChanged(object sender, EventArgs e)
        {

            // Once row handle currentCount-10 scrolls into view, the next page is loaded. With
            // 1000 rows loaded, that happens when row 990 becomes visible.
            try
            {
                if (gridView1.IsRowVisible(currentCount - 10) == RowVisibleState.Visible)
                {
                    // The handler is detached while the page loads, so the refresh cannot re-enter
                    // it.
                    gridView1.TopRowChanged -= new EventHandler(gridView1_TopRowChanged);
                    QueryFeatureData(++currentIndex);
                    this.gridControl1.RefreshDataSource();
                    PSelectedSynchronizeGridView();

                    // After page 2, with 1500 rows: 1500 <= 2000, so scrolling keeps paging. If
                    // the count exceeds that bound and equals the full total, the handler stays
                    // detached.
                    if (this.Data.Rows.Count <= indexmultiple * currentIndex)
                    {
                        gridView1.TopRowChanged += new EventHandler(gridView1_TopRowChanged);
                    }
                    else if (this.GridViewDataRowCounts == this.Data.Rows.Count)
                    {
                        gridView1.TopRowChanged -= new EventHandler(gridView1_TopRowChanged);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs when the map selection changes. It reads the layer's selected OIDs (pids) and the
        /// grid's selected OIDs (ids), then selects grid rows for map-only OIDs and unselects rows
        /// for grid-only OIDs. The filtered path and the unfiltered path map OIDs to rows
        /// differently.
        /// </summary>
        private void AxMapControl_OnSelectionChanged(object sender, EventArgs e)
        {
            try
            {

                //地图选中要素等操作后，属性表更新选中状态
                ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
                if (pSelectionSet == null)
                    return;

                IEnumIDs pIDs = pSelectionSet.IDs;
                pIDs.Reset();
                List<int> pids = new List<int>();
                int id = -1;
                // IEnumIDs.Next returns -1 when the OIDs run out.
                while ((id = pIDs.Next()) >= 0)
                {
                    pids.Add(id);
                }

                // BeginSelection and EndSelection group the row changes into one batch.
                this.gridView1.BeginSelection();

                int[] rows = this.gridView1.GetSelectedRows();
                List<int> ids = new List<int>();
                string keyField = "OBJECTID";
                // FID is used as the key only when the table has no OBJECTID column but has an FID
                // column.
                if (!Data.Columns.Contains(keyField) && Data.Columns.Contains("FID"))
                {
                    keyField = "FID";
                }
                for (int i = 0; i < rows.Length; i++)
                {
                    // A row handle is the row's place in the grid's sorted order, so it is turned
                    // into its DataTable index first.
                    id = int.Parse(Data.Rows[this.gridView1.ViewRowHandleToDataSourceIndex(rows[i])][keyField].ToString());
                    if (!ids.Contains(id))
                        ids.Add(id);
                }

                // The OIDs selected on the map but not in the grid.
                List<int> diff = pids.Except(ids).ToList();//多出的ID

                // A non-empty filter panel text means the grid is filtered. Row handles then
                // follow the filtered order, so positions in Filteredids serve as handles.
                if (!string.IsNullOrEmpty(this.gridView1.FilterPanelText))
                {
                    GetAllFilteredOid();
                    if (Filteredids != null && Filteredids.Count > 0)
                    {
                        //过滤后是否地图有选中操作的筛选的要素，改变属性表中，选择框的状态
                        List<int> result = pids.Intersect(Filteredids).ToList();
                        if (result.Count > 0)
                        {
                            foreach (var item in result)
                            {
                                int Index = Filteredids.IndexOf(item);//属性表集合中数据的索引位置
                                if (pids.Contains(item))
                                {
                                    this.gridView1.SelectRow(Index);
                                }
                            }
                            // diff is recomputed as the OIDs selected in the grid but no longer on
                            // the map, and those rows are unselected.
                            diff = ids.Except(pids).ToList();

                            if (diff.Count > 0)//过滤后地图中取消选中操作的要素，改变属性表中，选择框的状态
                            {
                                foreach (var item in Filteredids)
                                {
                                    int index;
                                    index = index = Filteredids.IndexOf(item);
                                    if (!pids.Contains(item) && this.gridView1.IsRowSelected(index))
                                    {
                                        if (Filteredids.Contains(item))
                                        {
                                            this.gridView1.UnselectRow(index);
                                            this.gridView1.RefreshRow(index);
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no filter, each map-only OID is mapped through objectids to a DataTable
                    // index and then to a row handle.
                    if (diff.Count > 0)
                    {
                        foreach (var item in diff)
                        {
                            // Position in objectids is the DataTable index, which is turned into
                            // the row handle of the grid's sorted order. IndexOf gives -1 for an
                            // OID that is not loaded.
                            int Index = this.gridView1.GetRowHandle(objectids.IndexOf(item));//属性表集合中数据的索引位置
                            if (pids.Contains(item) && !this.gridView1.IsRowSelected(Index))
                            {
                                this.gridView1.SelectRow(Index);
                            }
                        }
                    }

                    // Then the reverse: each grid-only OID's row is unselected and repainted.
                    diff = ids.Except(pids).ToList();

                    if (diff.Count > 0)
                    {
                        foreach (var item in diff)
                        {
                            int index;
                            index = index = this.gridView1.GetRowHandle(objectids.IndexOf(item));
                            if (!pids.Contains(item) && this.gridView1.IsRowSelected(index))
                            {
                                this.gridView1.UnselectRow(index);
                                this.gridView1.RefreshRow(index);
                            }
                        }
                    }

                }

                this.gridView1.EndSelection();

                id = -1;

                // The counter shows the map selection's size over the number of loaded rows.
                this.barEditItem3.EditValue = "(" + pSelectionSet.Count.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds Filteredids from the rows that pass the grid filter, in sorted display order.
        /// It reads OBJECTID, or FID when OBJECTID is absent. With no such rows the list is left
        /// empty, and errors are only logged.
        /// </summary>
        private void GetAllFilteredOid()
        {
            try
            {
                string keyField = "OBJECTID";

                if (!Data.Columns.Contains("OBJECTID") && Data.Columns.Contains("FID"))
                {
                    keyField = "FID";
                }
                Filteredids.Clear();
                // GetAllFilteredAndSortedRows yields DataRowView items because the grid is bound
                // to a DataTable.
                IList filterids = (this.gridView1.DataController as DataController).GetAllFilteredAndSortedRows();
                if (filterids.Count == 0)
                    return;

                foreach (DataRowView item in filterids)
                {
                    Filteredids.Add(Convert.ToInt32(item.Row[keyField].ToString()));
                }

            }
            catch (Exception ex)
            {
                LogAPI.Debug(ex.Message);
            }
        }

        /// <summary>
        /// Runs when the grid selection changes and pushes it to the map. It collects the selected
        /// rows' OIDs, then walks the map selection: OIDs found in both are dropped from ids, and
        /// map-only OIDs go to diff. Then diff is removed from the map and the remaining ids are
        /// added. Example: grid {1,2,3} and map {2,5} give diff {5} and ids {1,3}, so the map ends
        /// as {1,2,3}.
        /// </summary>
        private void gridView1_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            try
            {
                //属性表选中要素等操作后，地图中定位或者，改变地图选中状态
                string OIDFieldName = this._curFeatureLayer.FeatureClass.OIDFieldName;

                int[] indexs = this.gridView1.GetSelectedRows();
                List<int> ids = new List<int>();
                for (int i = 0; i < indexs.Length; i++)
                {
                    // Row handles follow the grid's sorted order, so each is turned into its
                    // DataTable index first.
                    int row = this.gridView1.ViewRowHandleToDataSourceIndex(indexs[i]);
                    int id = int.Parse(Data.Rows[row][OIDFieldName].ToString());
                    if (!ids.Contains(id))
                        ids.Add(id);
                }


                ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
                IEnumIDs pIDs = pSelectionSet.IDs;
                pIDs.Reset();
                int id1 = -1;
                List<int> diff = new List<int>();
                while ((id1 = pIDs.Next()) > -1)
                {
                    if (ids.Contains(id1))
                    {
                        ids.Remove(id1);
                        continue;
                    }
                    diff.Add(id1);
                }

                if (diff.Count > 0)
                {
                    // RemoveList and AddList take a count and a reference to the first array
                    // element. The Count checks matter because indexing [0] of an empty array
                    // throws.
                    pSelectionSet.RemoveList(diff.Count, ref diff.ToArray()[0]);
                }
                if (ids.Count > 0)
                {
                    pSelectionSet.AddList(ids.Count, ref ids.ToArray()[0]);
                }
                // Only the geo-selection draw phase is redrawn.
                this._hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, null, this._hookHelper.ActiveView.Extent);
                // The position box shows the focused handle plus 1. It shows 0 when ids is empty,
                // and at this point ids holds only the OIDs that were newly added to the map.
                barEditItem1.EditValue = this.gridView1.FocusedRowHandle + 1;

                if (ids.Count == 0)
                {
                    barEditItem1.EditValue = 0;
                }
                // The counter uses the number of selected grid rows.
                this.barEditItem3.EditValue = "(" + indexs.Length.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";
            }
            catch (Exception ex)
            {
                LogAPI.Debug(ex.Message);
            }

        }

        private void gridView1_DoubleClick(object sender, EventArgs e)
        {
            // A negative handle means no data row has focus, and the handler does nothing.
            if (gridView1.FocusedRowHandle < 0) return;
            // The grid selection and the whole map's selection are cleared before the feature is
            // selected.
            CanleSelectRows();
            try
            {

                // Only a double-click that landed in a cell, as recorded by the last mouse-down,
                // selects the feature through the map service.
                if (hInfo.InRowCell)
                {

                    int objID = -1;
                    string oidFieldName = _curFeatureLayer.FeatureClass.OIDFieldName;
                    int dataRow = gridView1.ViewRowHandleToDataSourceIndex(gridView1.FocusedRowHandle);
                    objID = Convert.ToInt32(Data.Rows[dataRow][oidFieldName].ToString());
                    if (_mapService != null)
                    {
                        _mapService.SelectFeature(this._curFeatureLayer.Name, objID.ToString(), true);
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        private void gridView1_MouseDown(object sender, MouseEventArgs e)
        {
            // The hit is recorded here so the DoubleClick handler, which receives plain EventArgs,
            // can check where the click landed.
            hInfo = this.gridView1.CalcHitInfo(e.X, e.Y);

        }


        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UCAttribute_Form_Load(object sender, EventArgs e)
        {
            // Wired by the designer, so it runs before ViewAttrTable_Load. The order matters: the
            // where clause must be set before the OID list is cached, the timer started, the
            // selection synced and the counter text set.
            try
            {
                // "1=1" matches every row. It is replaced by the layer's definition expression
                // when one is set.
                definitionQueryWhere = "1=1";
                IFeatureLayerDefinition layerDefination = this._curFeatureLayer as IFeatureLayerDefinition;
                if (layerDefination != null && !string.IsNullOrWhiteSpace(layerDefination.DefinitionExpression))
                {
                    definitionQueryWhere = layerDefination.DefinitionExpression; ;
                }

                // objectids has to be built after the where clause is set, since it queries with
                // it.
                GetAllObjectid();
                SetAttribute();
                PSelectedSynchronizeGridView();
                BarEditItemTextBind();

                ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
                if (pSelectionSet == null)
                    return;
                // The map selection handler is attached only when the selection set exists. It is
                // detached again on close.
                MapsManager.Instance.MapService.OnSelectionChanged += AxMapControl_OnSelectionChanged;
            }
            catch (Exception ex_)
            {
                LogAPI.Debug(ex_.Message);
            }

        }
        /// <summary>
        /// A 1500 ms timer. SetAttribute starts it, and gridControl1_ControlRemoved stops and
        /// disposes it.
        /// </summary>
        System.Timers.Timer timer = new System.Timers.Timer(1500);
        private void gridControl1_ControlRemoved(object sender, ControlEventArgs e)
        {
            // When the panel closes, the edit-state timer stops and the map and platform handlers
            // are detached, so none runs against a closed panel.
            timer.Stop();
            timer.Dispose();
            // Removing a handler that was never attached, as when Load returned early, is a no-op
            // for C# events.
            MapsManager.Instance.MapService.OnSelectionChanged -= AxMapControl_OnSelectionChanged;
            Platform.Instance.NotifyMsgEven2 -= Instance_NotifyMsgEven2;
        }

        /// <summary>
        /// 加载数据之后同步GridView中的选中状态
        /// </summary>
        private void PSelectedSynchronizeGridView()
        {
            // Copies the map selection into the grid after a load. An empty selection clears both
            // the grid and the map. Otherwise each selected OID inside the where clause has its
            // row selected, and it is removed from ids, so ids ends up holding the OIDs inside the
            // filter that are not selected.
            try
            {
                ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
                if (pSelectionSet == null)
                    return;

                if (pSelectionSet.Count <= 0)
                {
                    CanleSelectRows();//根据要求取消属性表选中状态
                    return;
                }
                IEnumIDs pIDs = pSelectionSet.IDs;
                pIDs.Reset();
                IQueryFilter pQueryFilter = new QueryFilterClass();
                pQueryFilter.WhereClause = definitionQueryWhere;
                List<int> ids = new List<int>();
                IFeatureCursor fc = _curFeatureLayer.Search(pQueryFilter, true);

                while ((pFeature = fc.NextFeature()) != null)
                {
                    // The value of field 0 is taken as the OID. GetAllObjectid and
                    // SwitchSelectClick read the OID the same way.
                    ids.Add(Convert.ToInt32(pFeature.get_Value(0)));
                }
                ComReleaser.ReleaseCOMObject(fc);
                int id = 0;
                while ((id = pIDs.Next()) >= 0)
                {
                    if (ids.Contains(id))
                    {
                        // For example, with objectids [10,11,12], OID 12 gives index 2, and
                        // GetRowHandle(2) gives its handle in the sorted grid.
                        this.gridView1.SelectRow(this.gridView1.GetRowHandle(GetOidArrayRowIndex(objectids, id)));
                        ids.Remove(id);
                        // Counts the matches for BarEditItemTextBind's display.
                        SelectCount++;
                    }

                }
                string keyField = "OBJECTID";
                if (!Data.Columns.Contains(keyField) && Data.Columns.Contains("FID"))
                {
                    keyField = "FID";
                }
                // When the first remaining unselected OID belongs to the DataTable's row 0, that
                // row is unselected. An empty ids or Data throws here, and the catch below absorbs
                // it, which also skips the counter update.
                if (ids[0] == Convert.ToInt32(Data.Rows[0][keyField].ToString()))
                {
                    this.gridView1.UnselectRow(this.gridView1.GetRowHandle(0));
                }

                // Shows the map selection's size over the number of loaded rows.
                this.barEditItem3.EditValue = "(" + pSelectionSet.Count.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取指定OID对应在OIDS中的行索引
        /// </summary>
        /// <param name="oids"></param>
        /// <param name="objectid"></param>
        /// <returns></returns>
        public int GetOidArrayRowIndex(List<int> oids, int objectid)
        {
            // A linear search that returns the first index holding objectid, or -1 when the value
            // is absent, just like List.IndexOf.
            for (int i = 0; i < oids.Count; i++)
            {
                if (oids[i] == objectid)
                {
                    return i;
                }
            }
            return -1;
        }
        #region Ribbon工具条执行相关方法
        //全选
        private void AllSelectClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // With no filter, every grid row is selected and every OID in objectids is added
                // to the map. With a filter, handles 0 through Filteredids.Count-1, which are the
                // filtered rows, are selected and only their OIDs are added.
                if (string.IsNullOrEmpty(this.gridView1.FilterPanelText))
                {
                    this.gridView1.SelectAll();

                    this.barEditItem3.EditValue = "(" + this.objectids.Count.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";
                    ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
                    // An empty objectids makes ToArray()[0] throw; the catch logs it after the
                    // grid rows are already selected.
                    pSelectionSet.AddList(this.objectids.Count, ref this.objectids.ToArray()[0]);
                }
                else
                {
                    GetAllFilteredOid();
                    this.gridView1.SelectRows(0, this.Filteredids.Count - 1);
                    this.barEditItem3.EditValue = "(" + this.Filteredids.Count.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";
                    ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
                    pSelectionSet.AddList(this.Filteredids.Count, ref this.Filteredids.ToArray()[0]);
                }
                // The selection phase is redrawn once for either path.
                this._hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, null, this._hookHelper.ActiveView.Extent);
            }
            catch (Exception ex)
            {
                LogAPI.Debug("全选操作失败：" + ex.Message);
            }
        }
        //切换选择
        private void SwitchSelectClick(object sender, ItemClickEventArgs e)
        {
            // Replaces the selection with its complement within the where clause. For example,
            // features {1,2,3,4} with {2,4} selected become {1,3}. When nothing is selected, the
            // handler does a select-all instead.
            List<int> oids = new List<int>();
            List<int> oids1 = new List<int>();
            ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
            if (pSelectionSet == null)
                return;
            IEnumIDs pIDs = pSelectionSet.IDs;
            pIDs.Reset();
            int pid = 0;
            while ((pid = pIDs.Next()) >= 0)
            {
                oids.Add(pid);
            }

            if (oids == null || oids.Count == 0)
            {
                AllSelectClick(sender, e);
                return;
            }

            IQueryFilter pQueryFilter = new QueryFilterClass();
            pQueryFilter.WhereClause = definitionQueryWhere;

            IFeatureCursor fc = _curFeatureLayer.Search(pQueryFilter, true);

            while ((pFeature = fc.NextFeature()) != null)
            {
                oids1.Add(Convert.ToInt32(pFeature.get_Value(0)));
            }
            ComReleaser.ReleaseCOMObject(fc);

            for (int i = 0; i < oids.Count; i++)
            {
                // Removing each selected OID from the full list leaves the complement in oids1.
                oids1.Remove(oids[i]);
            }

            // IMap.ClearSelection clears the selection of every layer in the map, not only this
            // one.
            this._hookHelper.FocusMap.ClearSelection();
            this._hookHelper.ActiveView.Refresh();

            try
            {

                // If every feature was selected, oids1 is empty, so [0] throws and is logged, and
                // the map is left with nothing selected.
                pSelectionSet.AddList(oids1.Count, ref oids1.ToArray()[0]);

                for (int i = 0; i < oids1.Count; i++)
                {
                    // The position in objectids is the DataTable index, turned into the row handle
                    // of the grid's sorted order. An OID missing from that list gives -1.
                    this.gridView1.SelectRow(this.gridView1.GetRowHandle(objectids.IndexOf(oids1[i])));
                }

                this._hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, null, this._hookHelper.ActiveView.Extent);
                //刷新当前显示的数据
                this.gridControl1.RefreshDataSource();
                PSelectedSynchronizeGridView();
            }
            catch (Exception ex)
            {
                LogAPI.Debug("反选操作失败：" + ex.Message);
            }
        }
        //取消选择
        private void CancelSelectClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Unselects row handles 0 to RowCount-1, then clears the selection of every layer
                // in the map.
                for (int i = 0; i < this.gridView1.RowCount; i++)
                {
                    this.gridView1.UnselectRow(i);
                }
                // The counter is reset to zero over the number of loaded rows.
                this.barEditItem3.EditValue = "(0/" + Data.Rows.Count.ToString() + "已选择)";

                this._hookHelper.FocusMap.ClearSelection();
                this._hookHelper.ActiveView.Refresh();
            }
            catch (Exception ex)
            {
                LogAPI.Debug("取消选择操作失败：" + ex.Message);
            }
        }
        //缩放至选中项
        private void ZoomSelectedClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                IFeatureSelection featureSelection = (this._curFeatureLayer as IFeatureSelection);
                // With nothing selected there is nothing to zoom to.
                if (featureSelection.SelectionSet.Count == 0)
                    return;
                // The enumerator is bound to the selection set, so CreateGeometryFromEnumerator
                // builds one geometry covering every selected feature.
                IEnumGeometryBind pGeoSelection = new EnumFeatureGeometryClass();
                pGeoSelection.BindGeometrySource(null, featureSelection.SelectionSet);
                IEnumGeometry pEnumGeo = (IEnumGeometry)pGeoSelection;
                IGeometryFactory pGeoFac = new GeometryEnvironmentClass();
                IGeometry pGeo = pGeoFac.CreateGeometryFromEnumerator(pEnumGeo);
                ITopologicalOperator pTopoOpr = (ITopologicalOperator)pGeo;
                IGeometry pNewGeo = pTopoOpr.Buffer(0.1);   // 缓冲一点儿距离才能看到透明框
                this._hookHelper.ActiveView.Extent = pNewGeo.Envelope;
                this._hookHelper.ActiveView.Refresh();
            }
            catch (Exception ex)
            {
                LogAPI.Debug("缩放至选中项操作失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 删除操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteSelectedClick(object sender, ItemClickEventArgs e)
        {
            // Deletes each selected feature within one edit operation, then reloads Data with
            // definitionQueryWhere. A layer with the fixed protected name refuses deletion.
            try
            {
                ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
                if (this._curFeatureLayer.Name.ToString() == "基础_地类图斑")
                {
                    MessageBox.Show("基础_地类图斑-不能删除！");
                    return;
                }
                if (pSelectionSet == null || pSelectionSet.Count == 0)
                {
                    MessageBox.Show("未选择数据");
                    return;
                }
                IEnumIDs pIDs = pSelectionSet.IDs;
                pIDs.Reset();
                int pid = 0;
                IQueryFilter pQueryFilter = new QueryFilterClass();
                IFeatureCursor fc = null;
                // StartOperation and StopOperation group the deletes into one undoable operation.
                // The timer enables this button only during an edit session.
                this.engineEditor.StartOperation();
                string keyField = "OBJECTID";
                if (!Data.Columns.Contains(keyField) && Data.Columns.Contains("FID"))
                {
                    keyField = "FID";
                }
                while ((pid = pIDs.Next()) >= 0)
                {
                    // Each OID is fetched on its own, for example "OBJECTID=15".
                    pQueryFilter.WhereClause = string.Format("{0}={1}", keyField, pid);
                    // A non-recycling cursor (false) returns a separate feature object for each
                    // fetch, and that feature is then deleted.
                    fc = _curFeatureLayer.Search(pQueryFilter, false);
                    pFeature = fc.NextFeature();
                    pFeature.Delete();
                }
                this.engineEditor.StopOperation("删除要素");
                ComReleaser.ReleaseCOMObject(fc);
                this._hookHelper.ActiveView.Refresh();
                pQueryFilter.WhereClause = definitionQueryWhere;
                // SetDataSourse ignores the pFeature and pDataRow it is passed, and refills Data
                // from the filter.
                SetDataSourse(pFeature, pDataRow, pQueryFilter);
                Platform.Instance.SendMsg(new NotifyMsgPackage() { Content = "RefreshTBBGDetail", MsgType = "RefreshTBBGDetail" });

            }
            catch (Exception ex)
            {
                LogAPI.Debug("删除操作失败：" + ex.Message);
            }
        }
        //移动到表开始处
        private void firstItemClick(object sender, ItemClickEventArgs e)
        {
            if (Data.Rows.Count == 0)
                return;
            // Focuses the first row, selects its feature on the map, then selects grid row 0. The
            // counter is fixed at 1 selected.
            this.gridView1.MoveFirst();
            PostionFeaterByFocused();
            this.gridView1.SelectRow(0);
            this.barEditItem1.EditValue = 1;
            this.barEditItem3.EditValue = "(" + 1.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";
        }
        //上一条记录
        private void PreItemClick(object sender, ItemClickEventArgs e)
        {
            // At handle 0 there is no previous row. From focus 5 the focus moves to 4, and the box
            // shows 5, the new handle plus 1.
            if (Data.Rows.Count == 0 || this.gridView1.FocusedRowHandle == 0)
                return;
            int row = this.gridView1.FocusedRowHandle;
            PostionDataRow(this.gridView1.FocusedRowHandle - 1, this.gridView1.FocusedRowHandle - 1);
            PostionFeaterByFocused();//根据焦点定位要素位置
            this.gridView1.SelectRow(row - 1);
            barEditItem1.EditValue = row;
            this.barEditItem3.EditValue = "(" + 1.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";
        }
        //下一条记录
        private void NextItemClick(object sender, ItemClickEventArgs e)
        {
            // The last handle is RowCount-1. From focus 4 the focus moves to 5, and the box shows
            // 6.
            if (Data.Rows.Count == 0 || this.gridView1.FocusedRowHandle >= this.gridView1.RowCount - 1)
                return;
            PostionDataRow(this.gridView1.FocusedRowHandle + 1, this.gridView1.FocusedRowHandle + 1);
            PostionFeaterByFocused();//根据焦点定位要素位置
            this.gridView1.SelectRow(this.gridView1.FocusedRowHandle);
            barEditItem1.EditValue = this.gridView1.FocusedRowHandle + 1;
            this.barEditItem3.EditValue = "(" + 1.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";
        }
        //移动到表最后处
        private void LastItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (Data.Rows.Count == 0)
                    return;
                // When fewer rows are loaded than GetDataCount found, everything matching the
                // where clause is reloaded first, so MoveLast reaches the true last row.
                if (Data.Rows.Count != this.GridViewDataRowCounts)
                {
                    IFeature pFeature = null;
                    IQueryFilter pQueryFilter = new QueryFilterClass();
                    pQueryFilter.WhereClause = definitionQueryWhere;
                    IFeatureCursor fc = _curFeatureLayer.Search(pQueryFilter, false);

                    Data.Rows.Clear();
                    SetDataSourse(pFeature, pDataRow, pQueryFilter);
                    gridControl1.RefreshDataSource();
                    // After the reload the grid selection is copied again from the map.
                    PSelectedSynchronizeGridView();
                }


                this.gridView1.MoveLast();
                PostionFeaterByFocused();
                this.gridView1.SelectRow(this.gridView1.FocusedRowHandle);
                barEditItem1.EditValue = this.gridView1.FocusedRowHandle + 1;
                this.barEditItem3.EditValue = "(" + 1.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";
            }
            catch (Exception ex)
            {
                LogAPI.Debug("定位操作失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 定位条是否可以编辑
        /// </summary>
        private void BarEditItemTextBind()
        {
            // Puts 1 in the position box, and puts SelectCount over the total from GetDataCount in
            // the counter.
            barEditItem1.EditValue = 1;
            this.barEditItem3.EditValue = "(" + SelectCount.ToString() + "/" + this.GridViewDataRowCounts.ToString() + "已选择)";
        }

        //刷新
        private void RefreshingClick(object sender, ItemClickEventArgs e)
        {
            // Reached from both the refresh button and the show-all-records button. It saves the
            // selected OIDs, reloads the rows, and rebuilds objectids so positions match the new
            // rows. Then it re-applies the saved OIDs to the map and the grid.
            try
            {
                ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
                if (pSelectionSet == null)
                    return;
                IEnumIDs pIDs = pSelectionSet.IDs;
                pIDs.Reset();
                int pid = 0;
                List<int> oids = new List<int>();
                while ((pid = pIDs.Next()) >= 0)
                {
                    oids.Add(pid);
                }
                // LoadData also clears the rows, so the table is empty whichever clear runs first.
                Data.Rows.Clear();
                LoadData();
                GetAllObjectid();
                this.gridControl1.RefreshDataSource();

                // The OIDs saved before the reload are re-applied to the map and grid, each row by
                // its handle in the grid's sorted order. An OID that is no longer loaded maps to
                // row handle -1.
                if (oids.Count > 0)
                {
                    pSelectionSet.AddList(oids.Count, ref oids.ToArray()[0]);
                    foreach (var item in oids)
                    {
                        this.gridView1.SelectRow(this.gridView1.GetRowHandle(GetOidArrayRowIndex(objectids, item)));
                    }
                }
                this.barEditItem3.EditValue = "(" + this.gridView1.GetSelectedRows().Length.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";
            }
            catch (Exception ex)
            {
                MessageHelper.ShowError("加载失败：" + ex.Message);
                LogAPI.Debug("加载失败原因：" + ex.Message);
            }
        }

        private void barButtonItem11_ItemClick(object sender, ItemClickEventArgs e)
        {

            // With no rows loaded, the counter is reset to zero and nothing else happens.
            if (Data.Rows.Count == 0)
            {
                this.barEditItem3.EditValue = "(0/" + Data.Rows.Count.ToString() + "已选择)";
                return;
            }
            ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
            if (pSelectionSet == null)
                return;
            IEnumIDs pIDs = pSelectionSet.IDs;
            pIDs.Reset();
            int pid = 0;
            string strlist = "";
            while ((pid = pIDs.Next()) >= 0)
            {
                // The OIDs are gathered into a comma list such as "3,7,9,", and each step logs the
                // list so far.
                strlist = strlist + pid + ",";
                LogAPI.Debug("属性表选择的数据IDS：" + strlist);
            }
            IQueryFilter queryFilter = new QueryFilterClass();
            if (strlist == "")
            {
                MessageBox.Show("无数据选择");
            }
            else
            {
                string keyField = "OBJECTID";
                if (!Data.Columns.Contains(keyField) && Data.Columns.Contains("FID"))
                {
                    keyField = "FID";
                }
                // The trailing comma is trimmed, so "3,7,9," becomes "OBJECTID in(3,7,9)".
                queryFilter.WhereClause = keyField + " in(" + strlist.ToString().Trim(',') + ")";
                Data.Rows.Clear();
                // Only the selected features are loaded. Every grid row is then selected, and each
                // OID is added back to the map selection.
                SetDataSourse(pFeature, pDataRow, queryFilter);
                gridControl1.RefreshDataSource();
                this.gridView1.SelectAll();

                List<int> ids = new List<int>();
                for (int i = 0; i < Data.Rows.Count; i++)
                {
                    ids.Add(Convert.ToInt32(Data.Rows[i][keyField].ToString()));
                }

                ISelectionSet pSelectionSet1 = (this._curFeatureLayer as IFeatureSelection).SelectionSet;


                try
                {
                    for (int i = 0; i < ids.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(ids[i].ToString()))
                        {
                            pSelectionSet1.Add(ids[i]);
                        }
                    }
                    this._hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, null, this._hookHelper.ActiveView.Extent);
                    this.barEditItem3.EditValue = "(" + pSelectionSet1.Count.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";
                }
                catch (Exception)
                {
                }
            }
        }


        #endregion

        /// <summary>
        /// Its EditState decides whether the delete button is enabled, and it wraps deletions in
        /// one operation.
        /// </summary>
        IEngineEditor engineEditor = new EngineEditorClass();

        /// <summary>
        /// 获取全部的Objectid
        /// </summary>
        public void GetAllObjectid()
        {
            // Each call replaces the list. It is filled with field 0 of each feature matching
            // definitionQueryWhere, in cursor order, and the grid selection code relies on that
            // order when it maps OIDs to rows.
            this.objectids = new List<int>();
            IQueryFilter pQueryFilter = new QueryFilterClass();
            pQueryFilter.WhereClause = definitionQueryWhere;
            IFeatureCursor fc = _curFeatureLayer.Search(pQueryFilter, true);

            while ((pFeature = fc.NextFeature()) != null)
            {
                this.objectids.Add(Convert.ToInt32(pFeature.get_Value(0)));
            }
            ComReleaser.ReleaseCOMObject(fc);
        }


        /// <summary>
        /// 根据焦点定位要素位置
        /// </summary>
        public void PostionFeaterByFocused()
        {
            // Clears the grid and the whole map selection, then adds the focused row's OID to the
            // layer's selection and redraws. Empty OID text is skipped.
            CanleSelectRows();
            int[] indexs = new int[] { this.gridView1.FocusedRowHandle };
            string OIDFieldName = this._curFeatureLayer.FeatureClass.OIDFieldName;
            ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
            for (int i = 0; i < indexs.Length; i++)
            {
                if (!string.IsNullOrEmpty(Data.Rows[indexs[i]][OIDFieldName].ToString()))
                {
                    pSelectionSet.Add(int.Parse(Data.Rows[indexs[i]][OIDFieldName].ToString()));
                }
            }

            this._hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, null, this._hookHelper.ActiveView.Extent);
        }

        /// <summary>
        /// Clears Data and refills it from queryFilter, matching fields to columns by the same
        /// shape-skipping walk as QueryFeatureData. The pFeature and pDataRow parameters are only
        /// used as loop variables, so the values callers pass are ignored.
        /// </summary>
        public void SetDataSourse(IFeature pFeature, DataRow pDataRow, IQueryFilter queryFilter)
        {
            Data.Rows.Clear();
            IFeatureCursor fc = _curFeatureLayer.Search(queryFilter, true);
            while ((pFeature = fc.NextFeature()) != null)
            {
                pDataRow = Data.NewRow();
                int m = 0;
                int n = 0;
                for (int j = 0; j < Data.Columns.Count; j++)
                {
                    IField pfield = _curFeatureLayer.FeatureClass.Fields.get_Field(m++);
                    if (!pfield.Name.ToUpper().EndsWith("SHAPE"))
                    {
                        pDataRow[j] = pFeature.get_Value(n);
                    }
                    else
                    {
                        // Shape fields are stepped over by ConstructColumn's rule, so column and
                        // field positions stay aligned.
                        j--;
                    }
                    n++;
                }
                Data.Rows.Add(pDataRow);
            }
            ComReleaser.ReleaseCOMObject(fc);
            // The table is reassigned as the data source. The position box then shows the focused
            // handle plus 1, and the counter shows 1 selected.
            gridControl1.DataSource = Data;
            barEditItem1.EditValue = this.gridView1.FocusedRowHandle + 1;
            this.barEditItem3.EditValue = "(" + 1.ToString() + "/" + Data.Rows.Count.ToString() + "已选择)";
        }

        /// <summary>
        /// 取消属性表中的选中行
        /// </summary>
        private void CanleSelectRows()
        {
            // Unselects every row handle, resets the counter, and clears the selection of every
            // layer in the map.
            for (int i = 0; i < this.gridView1.RowCount; i++)
            {
                this.gridView1.UnselectRow(i);
            }
            this.barEditItem3.EditValue = "(0/" + Data.Rows.Count.ToString() + "已选择)";
            _hookHelper.FocusMap.ClearSelection();
        }


        /// <summary>
        /// 定位
        /// </summary>
        /// <param name="focuseRowHandle"></param>
        /// <param name="selectRowHandle"></param>
        private void PostionDataRow(int focuseRowHandle, int selectRowHandle)
        {
            // Clears all selection, then focuses and selects the given handles. The counter is set
            // to 1 selected.
            CanleSelectRows();
            this.gridView1.FocusedRowHandle = focuseRowHandle;
            this.gridView1.SelectRow(selectRowHandle);
            this.barEditItem3.EditValue = "(1/" + Data.Rows.Count.ToString() + "已选择)";
        }

        /// <summary>
        /// Raised by ClosePanelInvoke. The constructor routes it to gridControl1_ControlRemoved.
        /// </summary>
        public event System.EventHandler CloseViewHandler;

        #region 操作判断函数
        /// <summary>
        /// SetAttribute sets SynchronizingObject to this control, so each tick runs on the UI
        /// thread and repeats the edit-state check.
        /// </summary>
        public void Timer_Elapsed(object source, ElapsedEventArgs e)
        {
            //判断启动编辑的状态
            if (engineEditor.EditState == esriEngineEditState.esriEngineStateEditing)
            {
                this.DeleteSelected.Enabled = true;
            }
            else
            {
                this.DeleteSelected.Enabled = false;
            }
        }
        /// <summary>
        /// 对属性表进行条件设置
        /// </summary>
        public void SetAttribute()
        {
            // The button state is set right away, so it is correct before the first tick.
            if (engineEditor.EditState == esriEngineEditState.esriEngineStateEditing)
            {
                this.DeleteSelected.Enabled = true;
            }
            else
            {
                this.DeleteSelected.Enabled = false;
            }
            // Every 1500 ms the timer re-checks the edit state and enables the delete button only
            // while editing. Elapsed is raised on the table's UI thread.
            timer.SynchronizingObject = this;
            // Each call adds another Elapsed handler, so a second call would run the check twice
            // per tick.
            timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);//到达时间的时候执行事件；
            timer.AutoReset = true;//设置是执行一次（false）还是一直执行(true)；
            timer.Enabled = true;

            // The auto-filter row matches substrings, and the column filter popup shows a checked
            // list of values.
            foreach (GridColumn col in this.gridView1.Columns)
            {
                col.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
                col.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            }
        }

        /// <summary>
        /// 获取数据条目
        /// </summary>
        /// <returns></returns>
        public int GetDataCount()
        {
            // Counts by walking the whole cursor with definitionQueryWhere. InitUI calls it after
            // UCAttribute_Form_Load has set that clause.
            IQueryFilter queryFilter = new QueryFilterClass();
            queryFilter.WhereClause = definitionQueryWhere;
            IFeatureCursor fc = _curFeatureLayer.Search(queryFilter, true);
            int i = 0;
            while ((pFeature = fc.NextFeature()) != null)
            {
                i++;
            }
            ComReleaser.ReleaseCOMObject(fc);
            return i;
        }
        #endregion


        #region 界面属性
        /// <summary>
        /// IDockPanel2 members. Title and ShowCloseButton use new to hide the base members of the
        /// same name.
        /// </summary>
        public Guid ID { get; set; }
        public DockStyle DockAreas { get; set; }
        public Size FloatSize { get; set; }
        public int DockWidth { get; set; }
        public int DockHeight { get; set; }
        public DockStyle DefaultArea { get; set; }
        public new bool ShowCloseButton { get; set; }
        public bool ShowAutoHideButton { get; set; }
        public new string Title { get; set; }
        public bool IsShowInMap { get; set; }

        #endregion

        private void gridView1_RowClick(object sender, RowClickEventArgs e)
        {
            ISelectionSet pSelectionSet = (this._curFeatureLayer as IFeatureSelection).SelectionSet;
            var feaTure = gridView1.GetRow(e.RowHandle);
        }

        #region 视图接口


        /// <summary>
        /// 打开选择面板
        /// </summary>
        public void ShowPanel()
        {
            // Opens the panel through the platform and makes both bars visible.
            Platform.Instance.OpenView(this, false);

            if (MapsManager.Instance.MapService != null)
            {
                // The panel closes with the project. Each ShowPanel call adds another
                // ProjectClosed handler.
                MapsManager.Instance.MapService.ProjectClosed += new EventHandler(MapsService_ProjectClosed);
            }
            foreach (var bar in barManager1.Bars)
            {
                bar.Visible = true;
            }
        }

        void MapsService_ProjectClosed(object sender, EventArgs e)
        {
            ClosePanel();
        }

        /// <summary>
        /// 关闭面板
        /// </summary>
        public void ClosePanel()
        {
            // Closing through the platform; ClosePanelInvoke is the path that runs the cleanup.
            Platform.Instance.CloseView(this);
        }


        public void ClosePanelInvoke()
        {
            // Raises CloseViewHandler, which stops the timer and detaches the map and platform
            // handlers.
            if (CloseViewHandler != null)
                CloseViewHandler(this, null);
        }


        #endregion

    }
}
