/*
 * Merges the selected features of a single layer into one kept feature. BindData reads the map
 * selection grouped by dataset name, refuses selections that span several layers, and lists the
 * features in a grid. Clicking a row flashes that feature's shape through m_hookHelper. OK unions
 * the geometries of all listed features, deletes every feature except the selected row, gives the
 * union to the kept feature, optionally writes its area into a configured field, and stores it.
 * All of this runs inside one edit operation, which is aborted if any exception occurs.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using Elrozo.Plugin.EngineEditor.helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace Elrozo.Plugin.EngineEditor.Views
{
    /// <summary>
    /// 要素合并-覆盖被选要素
    /// </summary>
    public partial class FrmMerge
    {
        /// <summary>
        /// Rebuilt by each BindData call; btnOK_Click needs at least two rows.
        /// </summary>
        private List<DataSource> groupList;
        private IEnumFeature features = null;
        /// <summary>
        /// 操作完成后还能继续插入 鼠标还是手型
        /// </summary>
        public bool IsPromptAgain = true;
        /// <summary>
        /// Must be set by the caller before a row click or OK, because both use it.
        /// </summary>
        public IHookHelper m_hookHelper;
        /// <summary>
        /// 初始化
        /// </summary>
        public FrmMerge()
        {
            InitializeComponent();
        }
        public void BindData()
        {
            // The grid is cleared first, so a refused multi-layer selection leaves it empty.
            gridData.ItemsSource = null;
            var map = MapsManager.Instance.MapService.getAxMapControl().ActiveView.FocusMap;
            Dictionary<string, List<IFeature>> dic = GetSelectedFeaturesDic(map, esriGeometryType.esriGeometryAny);
            groupList = new List<DataSource>();
            // More than one dataset name means the selection spans layers, and the merge is
            // refused.
            if (dic.Keys.Count > 1)
            {
                MessageHelper.ShowTips("请选择单图层的要素进行合并操作！");
            }
            else
            {
                foreach (string layerName in dic.Keys)
                {
                    // With one layer, this shows the count, such as "3个要素". With no selection the
                    // grid gets an empty list and the text is left as it was.
                    txtConten.Text = dic[layerName].Count.ToString() + "个要素";
                    foreach (IFeature info in dic[layerName])
                    {
                        DataSource ds = new DataSource();
                        // FID is the value of the class's object-ID field, used as the row label.
                        ds.FID = info.get_Value(info.Fields.FindField(info.Class.OIDFieldName)).ToString();
                        ds.feature = info;
                        groupList.Add(ds);
                    }
                }

                gridData.ItemsSource = groupList;
            }
        }


        /// <summary>
        /// Groups selected features by the BrowseName of their table's dataset. Features with a
        /// null or empty shape, a non-matching geometry type, or a table that is not an IDataset
        /// are skipped. Returns null when map is null or FeatureSelection is not an IEnumFeature.
        /// </summary>
        public static Dictionary<string, List<IFeature>> GetSelectedFeaturesDic(IMap map, esriGeometryType geoType = esriGeometryType.esriGeometryAny)
        {
            if (map == null)
                return null;
            if (!(map.FeatureSelection is IEnumFeature efeatures))
                return null;
            //返回值
            Dictionary<string, List<IFeature>> dic = new Dictionary<string, List<IFeature>>();
            IFeature feature = efeatures.Next();
            while (feature != null)
            {
                if (feature.Shape != null && !feature.Shape.IsEmpty && (geoType == esriGeometryType.esriGeometryAny || feature.Shape.GeometryType == geoType))
                {
                    if (feature.Table is IDataset layerDataset)
                    {
                        if (dic.ContainsKey(layerDataset.BrowseName))
                        {
                            dic[layerDataset.BrowseName].Add(feature);
                        }
                        else
                        {
                            dic.Add(layerDataset.BrowseName, new List<IFeature> { feature });
                        }
                    }
                }
                feature = efeatures.Next();
            }
            return dic;
        }
        /// <summary>
        /// 定位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridFileInfo_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Acts on the grid's current row; nothing happens when no row with a feature is
            // selected.
            DataSource ds = gridData.SelectedItem as DataSource;
            if (ds != null && ds.feature != null)
            {

                IFeature clsfeature = ds.feature;
                ////闪烁
                IFillSymbol pFillSymbol = new SimpleFillSymbolClass();
                pFillSymbol.Color = new RgbColorClass() { Red = 0, Green = 0, Blue = 255 };
                // Flashes a copy of the shape, so the stored geometry is untouched.
                MapsManager.Instance.MapService.FlashShape(m_hookHelper.Hook as IMapControlDefault, clsfeature.ShapeCopy, 2, 300);
            }
        }
        /// <summary>
        /// 要素合并-覆盖被选要素
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // A merge needs at least two listed features.
            if (groupList == null || groupList.Count < 2)
            {
                MessageHelper.ShowTips("请选择合并的要素！");
            }
            else
            {
                // StartOperation groups the deletes and the shape and area edits, so a single
                // AbortOperation in the catch undoes them all.
                IEngineEditor engineEditor = new EngineEditorClass();
                engineEditor.StartOperation();
                try
                {
                    //数据不可编辑
                    IFeatureLayer featureLayer = (engineEditor as EngineEditorClass).TargetLayer as IFeatureLayer;
                    IDataset pDataset = featureLayer.FeatureClass as IDataset;
                    string path = SysAppPath.GetAreaUpdateConfigPath();
                    var mjField = string.Empty;
                    // The area field name is looked up only when the area config file exists;
                    // otherwise area write-back is skipped.
                    if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
                        mjField = AreaConfigHelper.GetAreaPropertyByLayerName(pDataset.Name);
                    //选中操作对象
                    DataSource selectDS = gridData.SelectedItem as DataSource;
                    // Throwing here goes to the catch, which aborts the operation before anything
                    // is changed.
                    if (selectDS == null || selectDS.feature == null)
                    {
                        MessageHelper.ShowTips("请在列表中选择合并后保留的要素！");
                        throw new Exception("未选择合并后保留的要素");
                    }
                    // Folds the rows in list order, for example ((A∪B)∪C). The first copy seeds
                    // the result; each later copy is simplified and unioned only when both
                    // geometries are non-empty and of the same type, and the others are skipped.
                    IGeometry geometry = null;
                    foreach (DataSource ds in groupList)
                    {
                        if (geometry == null)
                        {
                            geometry = ds.feature.ShapeCopy;
                        }
                        else
                        {
                            // Checked from the second row on, so a point seed geometry aborts the
                            // whole merge.
                            if (geometry.GeometryType == esriGeometryType.esriGeometryPoint)
                            {
                                MessageHelper.ShowTips("点要素不能进行合并！");
                                throw new Exception("点要素不能进行合并");
                            }
                            if (!geometry.IsEmpty && !ds.feature.ShapeCopy.IsEmpty && geometry.GeometryType == ds.feature.ShapeCopy.GeometryType)
                            {
                                ITopologicalOperator pTopoOpS = geometry as ITopologicalOperator;
                                pTopoOpS.Simplify();
                                IGeometry pGeo = ds.feature.ShapeCopy;
                                (pGeo as ITopologicalOperator).Simplify();
                                geometry = pTopoOpS.Union(pGeo);
                            }
                        }
                    }
                    //删除非被选中的其他要素
                    foreach (DataSource ds in groupList)
                    {
                        // Deletes every row except the kept one, compared by OID, before the kept
                        // shape is replaced.
                        if (ds.feature.OID != selectDS.feature.OID)
                        {
                            ds.feature.Delete();
                        }
                    }
                    // The kept feature's attributes stay; only its shape becomes the union.
                    selectDS.feature.Shape = geometry;
                    //面积回写
                    if (!string.IsNullOrWhiteSpace(mjField))
                    {
                        int fieldIndex = selectDS.feature.Fields.FindField(mjField);
                        if (fieldIndex > -1)
                        {
                            IArea area = selectDS.feature.ShapeCopy as IArea;
                            // The area is read from the shape just assigned.
                            double areaOfSquareMeter = area.Area;//单位:平方米
                            if (pDataset.Name == "LSYD")
                            {
                                // For LSYD, square meters are converted to hectares: 25,000
                                // becomes 2.5, then the value is rounded to two decimals.
                                areaOfSquareMeter *= 0.0001;
                            }
                            areaOfSquareMeter = Math.Round(areaOfSquareMeter, 2);
                            selectDS.feature.set_Value(fieldIndex, areaOfSquareMeter);
                        }
                    }
                    // Store saves the new shape and area together.
                    selectDS.feature.Store();
                    //清除地图选中状态
                    if (engineEditor.Map.SelectionCount > 0)
                    {
                        engineEditor.Map.ClearSelection();
                    }
                    // Commits the whole merge as one operation, then refreshes the view; the
                    // window closes only after success.
                    engineEditor.StopOperation("合并要素");
                    m_hookHelper.ActiveView.Refresh();
                    this.Close();
                }
                catch (Exception ex)
                {
                    // On any failure the edits are rolled back and logged, and the window stays
                    // open.
                    engineEditor.AbortOperation();
                    LogAPI.Debug(ex);
                }
            }
        }
        /// <summary>
        /// 数据源--连接dataGrid
        /// </summary>
        public class DataSource
        {
            public string FID { get; set; }
            public IFeature feature { get; set; }
        }
    }
}
