/*
 * Copies a land parcel from a source layer into the editor's target layer with a click. Mouse
 * moves identify the source feature under the cursor and pass it to DrawFeature. On mouse up,
 * target features already at the point are deleted after confirmation. Otherwise the first source
 * feature there is inserted as a copy with matching field values plus XZQDM, SJLY, SFWY and a
 * generated JCBH. Each click runs inside one editor operation. GetMaxJCBH scans the target class
 * once and then only counts up in maxXH, which OnCreate resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Platform;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Utils;
using DevExpress.XtraEditors;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;
using KGIS.Framework.Commands;
using KGIS.Framework.Maps;
using System.Windows.Forms;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using KGIS.Framework.AE;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    public partial class CmdExtractZZBGFeatureTool : BaseToolCmd
    {
        public event EventHandler<object> ExtComplete;

        /// <summary>
        /// Source of both the hover highlight and the copied feature. OnCreate looks it up by the
        /// name JC_DLTB, and OnClick replaces it with the layer named 地类图斑.
        /// </summary>
        private IFeatureLayer m_SourceJCDLTBLayer;
        private IFeatureLayer m_TargetLayer;
        public String JCBH { get; set; }

        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
            //获取JC_DLTB图层作为地类查询提取源
            m_SourceJCDLTBLayer = KGIS.Framework.Maps.MapsManager.Instance.MapService.GetFeatureLayerByName("JC_DLTB");
            // A zero maxXH makes the next GetMaxJCBH call rescan the target class.
            maxXH=0;
        }
        #region 基类
        public override bool Deactivate()
        {
            // The temporary graphic is removed and the graphics phase redrawn over the whole
            // extent. A failure is only logged, and the element is cleared either way, so
            // deactivation always reports true.
            if (tempElement != null)
            {
                try
                {
                    m_pHookHelper.ActiveView.GraphicsContainer.DeleteElement(tempElement);
                    m_pHookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, m_pHookHelper.ActiveView.Extent);
                }
                catch (Exception ex)
                {
                    LogAPI.Debug(ex);
                }
            }
          
            tempElement = null;
           
            base.Deactivate();
            this.m_deactivate = true;
            return m_deactivate;
        }
        #endregion//基类
        private IElement tempElement = null;
        private List<DataDicTionary> dlbmDic = null;
        private IPoint MousePoint = null;
        private ITextElement beforeEl = null;
        /// <summary>
        /// Last JCBH sequence handed out; 0 means it has not been computed yet.
        /// </summary>
        private int maxXH=0;
        public override void OnClick()
        {
            base.OnClick();
            // The target layer is taken from the editor each time the tool is picked, so a change
            // of editor target is followed on the next click.
            m_TargetLayer = (m_pEditor as EngineEditorClass).TargetLayer as IFeatureLayer;
            dlbmDic = Platform.Instance.DicHelper.GetDic(DicTypeEnum.DLBM, false);
            //获取JC_DLTB图层作为地类查询提取源
            m_SourceJCDLTBLayer = KGIS.Framework.Maps.MapsManager.Instance.MapService.GetFeatureLayerByLayerName("地类图斑");
        }
        public override bool Enabled
        {
            get
            {
                if (this.m_pEditor == null)
                {
                    return false;
                }
                if (this.m_pEditor.EditState != ESRI.ArcGIS.Controls.esriEngineEditState.esriEngineStateEditing)
                {
                    return false;
                }
                if ((this.m_pEditor as ESRI.ArcGIS.Controls.EngineEditorClass).TargetLayer == null)
                {
                    return false;
                }

                return true;
            }
        }

        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
            if (Button == 2)//鼠标右键
            {
                KGIS.Framework.Maps.MapsManager.Instance.MapService.getAxMapControl().CurrentTool = null;//防止右键菜单遮挡当前图幅
            }
        }

        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
            //将位置坐标从设备坐标系转到地图坐标系
            IPoint pMapPoint = m_pHookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);
            // Features within 0.0001 map units of the cursor are identified. Only the first hit is
            // drawn, and with no hit the method returns without drawing.
            var JCDLTBs = FeatureAPI.Identify(pMapPoint, m_SourceJCDLTBLayer, 0.0001);
            if (JCDLTBs.Count == 0) return;
            DrawFeature(JCDLTBs[0]);
        }
        public override void Refresh(int hDC)
        {

        }
        /// <summary>
        /// No button check is made, so any button release runs the extract-or-delete step at the
        /// cursor.
        /// </summary>
        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {
            IPoint pMapPoint = m_pHookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);//将位置坐标从设备坐标系转到地图坐标系
            MousePoint = pMapPoint;
            var features = FeatureAPI.Identify2(pMapPoint, m_TargetLayer);
            // The operation is opened before branching. Every path aborts it or stops it with a
            // name, so each click leaves at most one undoable step.
            m_pEditor.StartOperation();
            if (features.Count != 0)//已存在的图斑
            {
                if (KGIS.Framework.Utils.Helper.MessageHelper.ShowYesNoAndTips("是否要删除已提取图斑？") != DialogResult.Yes)
                {
                    m_pEditor.AbortOperation();
                    return;
                }
                // Every target feature at the point is deleted, not just the first.
                foreach (var f in features)
                {
                    f.Delete();
                }
                m_pEditor.StopOperation("删除图形");
            }
            else
            {
                List<IFeature> JCDLTBs = FeatureAPI.Identify2(pMapPoint, m_SourceJCDLTBLayer);
                if (JCDLTBs.Count == 0)
                {
                    m_pEditor.AbortOperation();
                    return;
                }

                IFeatureClass fc = m_TargetLayer.FeatureClass;
                // A buffered insert cursor holds the new feature until Flush below writes it.
                IFeatureCursor featureCursor = fc.Insert(true);
                IFeatureBuffer featureBuffer = fc.CreateFeatureBuffer();

                // Always true here, as an empty result has already returned.
                if (JCDLTBs.Count != 0)
                {
                    featureBuffer.Shape = JCDLTBs[0].ShapeCopy;
                    for (int i = 0; i < fc.Fields.FieldCount; i++)
                    {
                        IField field = fc.Fields.get_Field(i);
                        // OBJECTID, read-only fields and any field whose name contains SHAPE are
                        // skipped; the shape comes from a copy of the source geometry instead.
                        if ((field.Name.ToUpper() == "OBJECTID") || (!field.Editable)  || field.Name.ToUpper().Contains("SHAPE")) continue;
                        int idx = fc.FindField(field.Name);
                        int idxSrc = m_SourceJCDLTBLayer.FeatureClass.FindField(field.Name);
                       // Only fields found by name in both classes are copied; a field missing on
                       // either side keeps its default.
                       if(idx != -1 && idxSrc != -1)
                        {
                            featureBuffer.set_Value(idx, JCDLTBs[0].get_Value(idxSrc));
                        }

                    }
                    //行政区代码值*****修改行政区代码的取值方式为按照ZLDWDM取前六位为行政区代码*************
                    string ZLDWDM = JCDLTBs[0].get_Value(m_SourceJCDLTBLayer.FeatureClass.FindField("ZLDWDM")).ToString();
                    // ZLDWDM must have at least six characters or Substring throws. For example,
                    // "110105001" gives xzqdm "110105", which prefixes the JCBH.
                    string xzqdm = ZLDWDM.Substring(0,6);
                    int iXZQDM = fc.FindField("XZQDM");
                    if (iXZQDM != -1)
                        featureBuffer.set_Value(iXZQDM, xzqdm);                     
                    // SJLY "2" is the value GetMaxJCBH filters on, so features inserted here are
                    // counted on any later rescan.
                    int i_SJLY = fc.FindField("SJLY");
                    if (i_SJLY != -1)
                        featureBuffer.set_Value(i_SJLY, "2");
                    int i_SFWY = fc.FindField("SFWY");
                    if (i_SFWY != -1)
                        featureBuffer.set_Value(i_SFWY, "1");
                    int i_JCBH = fc.FindField("JCBH");
                    // A new JCBH is generated for every insert, and each call advances the shared
                    // sequence.
                    if (i_JCBH != -1)
                        featureBuffer.set_Value(i_JCBH, GetMaxJCBH(fc, xzqdm));
                    featureCursor.InsertFeature(featureBuffer);                   
                    featureCursor.Flush();
                    
                }
                m_pEditor.StopOperation("提取图形");
            }
        }
       
        /// <summary>
        /// The first call finds the largest sequence among SJLY='2' rows across all region codes,
        /// adds 1 and caches it; later calls only add 1. For example, existing "110105DF00041" and
        /// "320102DF00007" give 42, so xzqdm "110105" yields "110105DF00042" and the next call
        /// yields 43 without a query. With no matching rows the sequence starts at 1.
        /// </summary>
        private string GetMaxJCBH(IFeatureClass fc, string xzqdm)
        {
            string result = "";
            string strYear = xzqdm + "DF";
            if (maxXH > 0)
            {
                maxXH++;
            }
            else
            {
                IQueryFilter queryFilter = new QueryFilterClass();
                queryFilter.WhereClause = "SJLY='2'";
                if (fc.FeatureCount(queryFilter) == 0)
                {
                    maxXH = 1;
                }
                else
                {
                    int fid = fc.FindField("JCBH");
                    ITable table = (ITable)fc;
                    //排序
                    ITableSort pTableSort = new TableSortClass();
                    pTableSort.Table = table;
                    pTableSort.QueryFilter = queryFilter;
                    pTableSort.Fields = "JCBH";
                    pTableSort.set_Ascending("JCBH", false);
                    pTableSort.Sort(null);
                    ICursor myCursor = pTableSort.Rows;
                    IRow pRow = myCursor.NextRow();
                    // When the count is non-zero but the sorted cursor yields no row, maxXH stays
                    // 0 and the number ends in "00000".
                    if (pRow != null)
                    {
                        int max = 0;
                        int value = 0;
                        // Every row is read and the largest sequence kept, as the JCBH strings
                        // sort by region code first; a number too short to hold a sequence, such
                        // as an empty one, is passed over.
                        while (pRow != null)
                        {
                            string s1 = pRow.get_Value(fid).ToString();
                            if (s1.Length > 8)
                            {
                                string s2 = s1.Substring(8);
                                try
                                {
                                    value = Convert.ToInt32(s2);
                                }
                                catch (Exception ex)
                                {
                                    // A sequence that is not a number is passed over too.
                                    value = 0;
                                }

                                if (value > max) max = value;
                            }
                            pRow = myCursor.NextRow();
                        }
                        max++;
                        maxXH = max;
                    }
                }
            }
            // Left-pads the sequence with zeros to five digits, e.g. 7 becomes "00007". At six
            // digits or more nullNum is zero or negative and the loop does not run.
            int nullNum = 5 - maxXH.ToString().Length;
            string xhStr = maxXH.ToString();
            for (int i = 0; i < nullNum; i++)
            {
                xhStr = 0.ToString() + xhStr;
            }
            result = strYear + xhStr;
            return result;
        }
       
        public override void OnKeyDown(int keyCode, int Shift)
        {
        }

        public override void OnKeyUp(int keyCode, int Shift)
        {
        }

        public override void OnDblClick()
        {
        }

    }
}
