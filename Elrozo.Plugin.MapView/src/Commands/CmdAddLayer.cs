/*
 * Adds data picked in a multi-select open-data dialog to a target container. The target is the
 * group layer or map returned by the hook's custom property, or else the focus map. Each pick
 * takes one of three paths: a .kotiles file becomes a KOTilesLayer, a .lyr file is loaded through
 * a temporary map control, and any other non-table dataset is turned into layers by an
 * ILayerFactoryHelper. On the third path an undefined map coordinate system is taken from a layer,
 * and layers whose system differs are held in m_Layers until the user confirms them, once per
 * dataset. The view is redrawn after each factory-made layer and once more after all picks.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.AE;
using KGIS.Framework.AE.ExtensionMethod;
using KGIS.Framework.Maps;
using KGIS.Framework.OpenData.Control;
using KGIS.Framework.OpenData.Filter;
using KGIS.Framework.OpenData.InterFace;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Elrozo.Plugin.MapView.Commands
{
    public class CmdAddLayer : BaseMapMenuCommand
    {
        /// <summary>
        /// Created on first use in OnClick and kept for later clicks.
        /// </summary>
        private ILayerFactoryHelper m_LayerFactoryHelper;

        /// <summary>
        /// Per-dataset queue of layers whose coordinate system differs from the map's; it is
        /// emptied on each confirmed dialog and after each confirmation prompt, so it holds nothing
        /// between datasets.
        /// </summary>
        private List<ILayer> m_Layers;

        /// <summary>
        /// 执行
        /// </summary>
        public override void OnClick()
        {
            // The inherited hook helper is set in OnCreate; without it there is no map to add to.
            if (m_hookHelper == null)
                return;
            try
            {
                // The custom property is used only when it is a group layer or map; any other
                // object, or null, falls back to the focus map, so layers go into a selected group
                // when one is given.
                object focusMap = m_hookHelper.GetCustomProperty();
                if(   ! (focusMap is IGroupLayer || focusMap is IMap)
                   || focusMap==null)
                {
                    focusMap = m_hookHelper.FocusMap;
                }
                OpenDataDialog dialog = new OpenDataDialog();
                ISpatialDataObjectFilter layerFilter = new FilterDatasetsAndLayers();
                dialog.AddFilter(layerFilter, true);
                dialog.Title = "选择添加的数据";
                dialog.AllowMultiSelect = true;
                dialog.RestoreLocation = true;
                dialog.StartLocation = dialog.FinalLocation;
                DialogResult result = dialog.ShowDialog(); 
                // Cancel or an empty selection adds nothing and skips the final redraw.
                if (result == DialogResult.OK && dialog.Selection.Count != 0)
                {
                    if (m_Layers == null)
                    {
                        m_Layers = new List<ILayer>();
                    }
                    else
                    {
                        m_Layers.Clear();
                    }
                    foreach (ISpatialDataObject sd in dialog.Selection)
                    {
                        // The extension test ignores case, and the layer name is the lowercased
                        // file name with ".kotiles" removed, e.g. "Roads.KOTiles" gives "roads".
                        if (!string.IsNullOrWhiteSpace(sd.Name)&&sd.Name.ToLower().EndsWith(".kotiles"))
                        {
                            KOTilesLayer koTilesLayer = KOTilesLayer.CreateInstance(sd.FullName);
                            koTilesLayer.Name = sd.Name.ToLower().Replace(".kotiles", "");
                            if (focusMap is IGroupLayer)
                            {
                                (focusMap as IGroupLayer).Add(koTilesLayer);
                            }
                            else if (focusMap is IMap)
                            {
                                (focusMap as IMap).AddLayer(koTilesLayer);
                            }
                           
                        }
                        else
                        {


                            // Tables have no layer, so they are passed over without notice.
                            if (sd.DatasetType == ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTTable)
                            {
                                continue;
                            }
                            // A layer file has no dataset name; a throwaway map control loads it
                            // at index 0, so get_Layer(0) returns it, and it is added with no
                            // coordinate-system check.
                            if (sd.DatasetName == null && sd.FullName.ToLower().EndsWith(".lyr"))
                            {
                                IMapControl2 mapControl2 = new MapControlClass();
                                mapControl2.AddLayerFromFile(sd.FullName, 0);

                                ILayer layer = mapControl2.get_Layer(0);
                                if (focusMap is IGroupLayer)
                                {
                                    (focusMap as IGroupLayer).Add(layer);
                                }
                                else if (focusMap is IMap)
                                {
                                    (focusMap as IMap).AddLayer(layer);
                                }
                            }
                            else
                            {
                                if (m_LayerFactoryHelper == null)
                                    m_LayerFactoryHelper = new LayerFactoryHelperClass();

                                // One dataset name can yield several layers, each handled in the
                                // loop below.
                                IEnumLayer layersEnum = m_LayerFactoryHelper.CreateLayersFromName(sd.DatasetName as ESRI.ArcGIS.esriSystem.IName);
                                layersEnum.Reset();

                                ILayer layer;
                                while ((layer = layersEnum.Next()) != null)
                                {
                                   try
                                   {
                                        ESRI.ArcGIS.Geodatabase.IGeoDataset geoDataSet = null;
                                        // The geodataset supplies the coordinate system; a layer
                                        // that is neither feature nor raster, or has no data
                                        // source, leaves it null and is added unchecked.
                                        if (layer is IFeatureLayer && (layer as IFeatureLayer).FeatureClass != null)
                                        {
                                            geoDataSet = (layer as IFeatureLayer).FeatureClass as ESRI.ArcGIS.Geodatabase.IGeoDataset;
                                        }
                                        else if (layer is IRasterLayer && (layer as IRasterLayer).Raster != null)
                                        {
                                            geoDataSet = (layer as IRasterLayer).Raster as ESRI.ArcGIS.Geodatabase.IGeoDataset;
                                        }
                                        if (geoDataSet != null && geoDataSet.SpatialReference != null
                                            && m_hookHelper.FocusMap.SpatialReference != null)
                                        {
                                            // A map system with an empty name or named "UNKNOWN"
                                            // counts as undefined; the map then takes this layer's
                                            // system, unless a BHTB feature class exists whose own
                                            // system is undefined, in which case the map is left
                                            // as is. Once taken, later layers of this loop are
                                            // compared against it.
                                            if (string.IsNullOrEmpty(m_hookHelper.FocusMap.SpatialReference.Name)
                                                || m_hookHelper.FocusMap.SpatialReference.Name.ToUpper().Equals("UNKNOWN"))
                                            {
                                                ESRI.ArcGIS.Geodatabase.IFeatureClass bahe = MapsManager.Instance.MapService.GetFeatureClassByName("BHTB");
                                                if (bahe != null)
                                                {
                                                    ESRI.ArcGIS.Geodatabase.IGeoDataset geoDatasetBaHei = bahe as ESRI.ArcGIS.Geodatabase.IGeoDataset;
                                                    /// 百合图层的坐标系不为UNKNOWN
                                                    if (!string.IsNullOrWhiteSpace(geoDatasetBaHei.SpatialReference.Name)
                                                        && !geoDatasetBaHei.SpatialReference.Name.ToUpper().Equals("UNKNOWN"))
                                                    {
                                                        //如果坐标系没有定义，，则采用图层的坐标系来定义.与百合的不一致也没问题
                                                        m_hookHelper.FocusMap.SpatialReference = geoDataSet.SpatialReference;
                                                        // The layer is then added by the add code after
                                                        // the catch.
                                                    }
                                                }
                                                else
                                                {
                                                    //如果坐标系没有定义，，则采用图层的坐标系来定义.与百合的不一致也没问题
                                                    m_hookHelper.FocusMap.SpatialReference = geoDataSet.SpatialReference;
                                                    // As above, the layer is then added after the catch.
                                                }
                                            }
                                            else
                                            {
                                                // Layers that do not match are queued rather than
                                                // added; GeoDBAPI.SpatialReferenceCompare decides
                                                // what counts as a match.
                                                if (geoDataSet != null && !GeoDBAPI.SpatialReferenceCompare(geoDataSet.SpatialReference, m_hookHelper.FocusMap.SpatialReference))
                                                {
                                                    m_Layers.Add(layer);
                                                    // Skips the add code below: a queued layer is
                                                    // added only if the user confirms.
                                                    continue;
                                                }


                                            }
                                        }

                                    }
                                    catch (Exception e)
                                    {
                                        // A failure during the coordinate-system check is only
                                        // logged; the layer is still added below.
                                        LogAPI.Debug("在添加图层期间 通过循环的枚举和添加的每个层 时发生异常，异常信息如下：");
                                        LogAPI.Debug(e);
                                        LogAPI.Debug("异常信息结束。");
                                    }
                                    if (focusMap is IGroupLayer)
                                    {

                                        (focusMap as IGroupLayer).Add(layer);
                                        // Each factory-made layer is shown at once:
                                        // ContentsChanged signals the new content and
                                        // PartialRefresh redraws every phase over the current
                                        // extent.
                                        m_hookHelper.ActiveView.ContentsChanged();
                                        m_hookHelper.ActiveView.PartialRefresh(ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewAll, null, m_hookHelper.ActiveView.Extent);
                                    }
                                    else if (focusMap is IMap)
                                    {
                                        (focusMap as IMap).AddLayer(layer);
                                        m_hookHelper.ActiveView.ContentsChanged();
                                        m_hookHelper.ActiveView.PartialRefresh(ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewAll, null, m_hookHelper.ActiveView.Extent);
                                    }

                                }
                                // Asked once per selected dataset after all its layers are seen;
                                // answering No drops the queued layers, and either way the queue
                                // is cleared before the next dataset.
                                if (m_Layers != null && m_Layers.Count > 0) //说明有坐标系不一致的图层
                                {
                                    DialogResult warningresult = MessageHelper.ShowYesNoAndTips("图层坐标系与工程坐标系不一致，是否继续添加？");
                                    if (warningresult == DialogResult.Yes)
                                    {
                                        foreach (ILayer pendingLayer in m_Layers)
                                        {
                                            // Confirmed layers go into the same target with no
                                            // per-layer redraw; the redraw after the selection
                                            // loop shows them.
                                            if (focusMap is IGroupLayer)
                                            {
                                                (focusMap as IGroupLayer).Add(pendingLayer);
                                            }
                                            else if (focusMap is IMap)
                                            {
                                                (focusMap as IMap).AddLayer(pendingLayer);
                                            }
                                        }
                                    }
                                    m_Layers.Clear();
                                }
                            }
                        }
                    }                  
                    // This final redraw also shows KOTiles and layer-file layers, which get no
                    // redraw when added.
                    m_hookHelper.ActiveView.ContentsChanged();
                    m_hookHelper.ActiveView.PartialRefresh(ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewAll, null, m_hookHelper.ActiveView.Extent);
                }
            }
            catch (Exception e)
            {
                // An error stops the remaining picks; layers already added stay in the map.
                MessageHelper.ShowError(string.Format("添加图层失败！{0}", e.Message));
                LogAPI.Debug("添加图层时发生异常，异常信息如下：");
                LogAPI.Debug(e);
                LogAPI.Debug("异常信息结束。");
              
            }

        }

        public override void OnCreate(object Hook)
        {
            try
            {
                // The helper is made only once, so later OnCreate calls keep the first hook;
                // errors are only logged.
                if (m_hookHelper == null)
                {
                    m_hookHelper = new HookHelperClass();
                    m_hookHelper.Hook = Hook;
                }
            }
            catch (Exception e)
            {
                LogAPI.Debug("加载 添加图层 命令时发生异常，异常信息如下：");
                LogAPI.Debug(e);
                LogAPI.Debug("异常信息结束");
            }
        }       
     
    }
}
