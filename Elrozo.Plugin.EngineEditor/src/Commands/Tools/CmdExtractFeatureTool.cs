/*
 * A map tool, enabled only while editing with a target layer set, copies a polygon from the
 * JC_DLTB layer into the edit target layer, or deletes target features after the user confirms.
 * OnClick must run first, because it caches the target layer and the two source layers that the
 * mouse handlers use. Moving the mouse passes the first JC_DLTB feature under the cursor to
 * DrawFeature. Releasing the button does the delete or the copy inside one editor operation, then
 * sends a RefreshTBBGDetail message. A copy takes the matching attributes, a JCBH from the JCTB
 * layer's current selection, and an optional rounded area.
 */
using System;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Helper;
using KGIS.Framework.Maps;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Utils.Interface;
using KGIS.Framework.Platform;
using KGIS.Framework.AE;
using Elrozo.Plugin.EngineEditor.helper;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
   public partial class CmdExtractFeatureTool : BaseToolCmd
    {

        /// <summary>
        /// Graphic that Deactivate removes from the view's graphics container when it is not null.
        /// </summary>
        private IElement tempElement = null;
        List<DataDicTionary> dlbmDic = null;
        private IPoint MousePoint = null;
        private ITextElement beforeEl = null;

        /// <summary>
        /// 土地变更调查 定制_2016
        /// </summary>
        public event EventHandler<object> ExtComplete;

        /// <summary>
        /// 存放目标图层的图斑
        /// </summary>
        IFeatureLayer m_SourceJCDLTBLayer = null;
        /// <summary>
        /// Only this layer's current selection supplies JCBH; the clicked point is not used to find
        /// its record.
        /// </summary>
        IFeatureLayer m_SourceJCTBLayer=null;
        /// <summary>
        /// Captured from the editor on each OnClick, so a target chosen later is not picked up
        /// until the tool is clicked again.
        /// </summary>
        IFeatureLayer m_TargetLayer = null;
        /// <summary>
        /// 计 算图斑编号  
        /// 原因  ：   提取 基础数据用地图斑 ( 原始图斑 ) 后  JCTB 中无对应原始 图斑记  录
        /// </summary>
        public string JCBH { set; get; }

        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
        }
        //为真时将激活下一个工具（比如点工具，若设为真则激活矢量工具）
        public override bool Deactivate()
        {
            if (tempElement != null)
            {
                try
                {
                    // Errors here are only logged, so the tool still deactivates and clears the
                    // element.
                    m_pHookHelper.ActiveView.GraphicsContainer.DeleteElement(tempElement);
                    // Redrawing just the graphics phase over the visible extent removes the
                    // leftover graphic without a full redraw.
                    m_pHookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, m_pHookHelper.ActiveView.Extent);
                }
                catch (Exception ex)
                {
                    LogAPI.Debug(ex);
                }

            }
            tempElement = null;
            base.Deactivate();
            m_deactivate = true;
            // Always returns true after setting the flag.
            return m_deactivate;
        }
        //响应控件对象被点击事件
        public override void OnClick()
        {
            base.OnClick();
            m_TargetLayer = (this.m_pEditor as IEngineEditLayers).TargetLayer as IFeatureLayer;
            dlbmDic = Platform.Instance.DicHelper.GetDic(DicTypeEnum.CurrentLandUseStatusClassification, false);

            //取得可以操作的数据图层
            m_SourceJCDLTBLayer = MapsManager.Instance.MapService.GetFeatureLayerByName("JC_DLTB");
            // Both source layers are found by exact name and stay null if the map has no such
            // layer.
            m_SourceJCTBLayer = MapsManager.Instance.MapService.GetFeatureLayerByName("JCTB");

        }
        //设置工具按钮控制（启用 or 不启用）
        public override bool Enabled
        {
            get
            {
                //开始编辑时才启用该工具
                if (m_pEditor == null)
                { return false; }

                if (m_pEditor.EditState != esriEngineEditState.esriEngineStateEditing)
                {
                    return false;
                }

                if ((this.m_pEditor as IEngineEditLayers).TargetLayer == null)
                {
                    return false;
                }

                return true;

            }
        }
 
        //鼠标按下事件
        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        { }

        //鼠标移动事件
        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
            IPoint point = m_pHookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
            // The 0.0001 tolerance is in map units. If nothing is hit, the last drawn feature is
            // left as it was.
            List<IFeature> features = FeatureAPI.Identify(point, m_SourceJCDLTBLayer, 0.0001);
            if (features.Count == 0) return;
            DrawFeature(features[0]);
        }

        //刷新事件
        public override void Refresh(int hDC)
        { }

        //鼠标弹起事件
        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {
            IPoint point = m_pHookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
            MousePoint = point;
            // The target layer is tested first, so a click on an existing target feature always
            // deletes and never extracts.
            List<IFeature> features = FeatureAPI.Identify2(point, m_TargetLayer);

                // The delete and the insert below share one editor operation, and every early
                // return aborts it.
                m_pEditor.StartOperation();
                //如果目标图层点击到想删图斑-删除
                if (features.Count != 0)
                {

                    // Any answer other than Yes aborts, and nothing is deleted.
                    if (MessageHelper.ShowYesNoAndTips("是否要删除已提取图斑？") != DialogResult.Yes)
                    {
                        m_pEditor.AbortOperation();
                        return;
                    }

                    foreach (IFeature feature in features)
                    {
                        // Every target feature hit at the point is deleted, not only the first.
                        feature.Delete();
                    }

                    Platform.Instance.SendMsg(new NotifyMsgPackage { Content = "RefreshTBBGDetail", MsgType = "RefreshTBBGDetail" });
                }
                //如果没有点击到要删的图斑-开始提取图斑
                else
                {

                    //查询选中原始图斑
                    List<IFeature> seleteFeatureList = FeatureAPI.Identify2(point, m_SourceJCDLTBLayer);
                    // Extraction needs both a JC_DLTB polygon under the click and a loaded JCTB
                    // layer.
                    if (seleteFeatureList.Count == 0 || m_SourceJCTBLayer == null)
                    {
                        m_pEditor.AbortOperation();
                        return;
                    }


                    //从原始图斑点击到的图斑中捞出JCBH
                    IFeatureClass fc = m_TargetLayer.FeatureClass;
                    // Buffered insert cursor: the row is written by the Flush call after
                    // InsertFeature.
                    IFeatureCursor insertCursor = fc.Insert(true);
                    IFeatureBuffer featureBuffer = fc.CreateFeatureBuffer();
                    var sourceFeatureSelection = m_SourceJCTBLayer as IFeatureSelection;
                    var ss = sourceFeatureSelection.SelectionSet;
                    ICursor c = null;
                    // A null filter returns every selected JCTB record, but only the first one is
                    // read.
                    ss.Search(null, true, out c);
                    IFeatureCursor srcCursor = c as IFeatureCursor;
                   
                    
                   
                    IFeature JCTBFeature = srcCursor.NextFeature();
                    // With no selection, JCBH is not reset and keeps the value from an earlier
                    // extraction.
                    if (JCTBFeature != null)
                    {
                        this.JCBH = JCTBFeature.get_Value(JCTBFeature.Fields.FindField("JCBH")).ToString();
                    }
                    if (srcCursor != null)
                        ComReleaser.ReleaseCOMObject(srcCursor);

                    //如果原始图斑选中一个图斑
                    if (seleteFeatureList.Count > 0)
                    {
                        //获取面积配置文件                        
                        IDataset ds = m_TargetLayer.FeatureClass as IDataset;
                        string areaPath = SysAppPath.GetAreaUpdateConfigPath();
                        string areaName = string.Empty;
                        // The area field name is looked up only when the area config file exists;
                        // otherwise the area step is skipped.
                        if (!string.IsNullOrWhiteSpace(areaPath) && File.Exists(areaPath))
                            areaName = AreaConfigHelper.GetAreaPropertyByLayerName(ds.Name);
                        // A copy of the geometry, so the new feature does not share the source
                        // feature's shape object.
                        featureBuffer.Shape = seleteFeatureList[0].ShapeCopy;
                        //字段值拼凑                       
                        for (int i = 0; i < fc.Fields.FieldCount; i++)
                        {
                            IField fld = fc.Fields.get_Field(i);
                            // Skips OBJECTID, read-only fields and any field whose name contains
                            // SHAPE, such as SHAPE_Length.
                            if (fld.Name.ToUpper() == "OBJECTID" || fld.Editable == false || fld.Name.ToUpper().Contains("SHAPE"))
                                continue;

                            int targetClassIndex = fc.FindField(fld.Name);
                            int sourceClassIndex = m_SourceJCDLTBLayer.FeatureClass.FindField(fld.Name);
                            // A value is copied only when a field of the same name exists in both
                            // classes.
                            if (targetClassIndex == -1 || sourceClassIndex == -1) continue;
                            featureBuffer.set_Value(targetClassIndex, seleteFeatureList[0].get_Value(sourceClassIndex));

                        }

                        int JCBHindex = fc.FindField("JCBH");
                        if (JCBHindex != -1)
                        {
                            // Written after the copy loop, so it overrides any JCBH value copied
                            // from JC_DLTB.
                            featureBuffer.set_Value(JCBHindex, this.JCBH);
                        }

                        //具体的可根据配置文件获取字段名称
                        if (!string.IsNullOrWhiteSpace(areaName))
                        {
                            int index = fc.FindField(areaName);
                            if (index > -1)
                            {
                                IArea area = featureBuffer.Shape as IArea;
                                double m = area.Area;
                                if (ds.Name == "LSYD")
                                {
                                    // Example: an area of 12345.678 becomes 1.2345678 for the LSYD
                                    // dataset and is rounded to 1.23, while other datasets store
                                    // 12345.68.
                                    m = area.Area * 0.0001;
                                }
                                m = Math.Round(m, 2);
                                featureBuffer.set_Value(index, m);
                            }
                        }
                        //插入新图形
                        insertCursor.InsertFeature(featureBuffer);
                        // Writes the buffered row so the new feature is stored before the message
                        // is sent.
                        insertCursor.Flush();

                        //新增明细表回调函数
                        Platform.Instance.SendMsg(new NotifyMsgPackage { Content = "RefreshTBBGDetail", MsgType = "RefreshTBBGDetail" });

                    }

                }
            
            // Commits the delete or insert as one operation named 提取图形.
            m_pEditor.StopOperation("提取图形");
        }

        //键盘按下事件
        public override void OnKeyDown(int keyCode, int Shift)
        { }

        //键盘弹起事件
        public override void OnKeyUp(int keyCode, int Shift)
        { }

        //双击事件
        public override void OnDblClick()
        { }

    }
}
