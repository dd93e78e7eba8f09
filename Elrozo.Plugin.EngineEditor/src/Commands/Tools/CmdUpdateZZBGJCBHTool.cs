/*
 * Renumbers features whose JCBH is shared. One click finds the JCBH values that occur on more than
 * one SJLY='2' row of the BHTB table. It then walks every such feature of the 自主变更图斑 layer with an
 * update cursor and gives each a new number from GetMaxJCBH, built from that feature's own XZQDM.
 * A progress bar stays open for the whole run, and a success or failure message follows. The maxXH
 * counter survives between clicks, so numbering continues from its cached value.
 */
using System;
using KGIS.Framework.Platform;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Commands;
using KGIS.Framework.Maps;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Utils;
using KGIS.Framework.AE;
using ESRI.ArcGIS.Geometry;
using System.Windows;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;
namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    public class CmdUpdateZZBGJCBHTool : BaseToolCmd
    {
        private IFeatureLayer m_Layer;
        /// <summary>
        /// Last sequence handed out; a zero value makes GetMaxJCBH rescan the feature class.
        /// Because OnClick never resets it, a second run keeps counting from the first.
        /// </summary>
        private int maxXH = 0;
        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
        }
        #region 基类
        public override bool Deactivate()
        {
            base.Deactivate();
            this.m_deactivate = true;
            return m_deactivate;
        }
        #endregion//基类


        public override void OnClick()
        {
            base.OnClick();
            ICursor pCursor = null;
            IRow pRow = null;
            IFeatureCursor pUpdateCursor = null;
            IFeature pFeature = null;
            try
            {
                // The layer is looked up by name on every click; when it is absent, the exception
                // that follows is reported as a failed update.
                m_Layer = KGIS.Framework.Maps.MapsManager.Instance.MapService.GetFeatureLayerByLayerName("自主变更图斑");

                Platform.Instance.Progress.ShowProgressBar("正在更新自主变更图斑监测编号……", 0, 0, "提示");

                string jcbhs = "";//获取存在重复的监测编号清单
                // The query runs against the fixed table name BHTB in the layer's workspace, while
                // updates go through the layer's feature class.
                IQueryDef queryDef = ((IFeatureWorkspace)((IDataset)m_Layer.FeatureClass).Workspace).CreateQueryDef();              
                queryDef.Tables = "BHTB";
                // GROUP BY and HAVING are carried in the where clause, so each row returned is one
                // JCBH value that occurs on two or more SJLY='2' rows.
                queryDef.WhereClause = "SJLY='2' GROUP BY JCBH having count(*)>1";
                queryDef.SubFields = "JCBH,count(*)";
                pCursor = queryDef.Evaluate();
                while ((pRow = pCursor.NextRow()) != null)
                {
                    // Each value is quoted with embedded quotes doubled and followed by a comma,
                    // trimmed below; for example, values A and B become 'A','B'.
                    jcbhs += "'" + pRow.get_Value(0).ToString().Replace("'", "''") + "',";                    
                }
                // When no value is duplicated, nothing is updated and the success message is still
                // shown.
                if (!string.IsNullOrEmpty(jcbhs))
                {
                    jcbhs = jcbhs.TrimEnd(',');
                    IQueryFilter queryFi = new QueryFilterClass();
                    queryFi.WhereClause = "SJLY='2' AND JCBH in (" + jcbhs + ")";
                    pUpdateCursor = m_Layer.FeatureClass.Update(queryFi, true);
                    while ((pFeature = pUpdateCursor.NextFeature()) != null)
                    {
                        // Every feature carrying a duplicated value is renumbered, including the
                        // first. For example, two features sharing a number, with 40 as the
                        // largest sequence, become DF00041 and DF00042, each behind its own XZQDM.
                        string jcbh = GetMaxJCBH(m_Layer.FeatureClass, pFeature.get_Value(pFeature.Fields.FindField("XZQDM")).ToString());
                        pFeature.set_Value(pFeature.Fields.FindField("JCBH"), jcbh);
                        pUpdateCursor.UpdateFeature(pFeature);
                    }
                    // The update cursor buffers writes, so Flush is needed before the changes are
                    // stored.
                    pUpdateCursor.Flush();
                }

                Platform.Instance.Progress.CloseProgressBar();

                KGIS.Framework.Utils.Helper.MessageHelper.Show("更新成功！");
            }
            catch (Exception ex)
            {
                // On any failure the progress bar is closed before the error is logged and
                // reported, so the dialog does not stay open.
                Platform.Instance.Progress.CloseProgressBar();
                LogAPI.Debug(ex);
                KGIS.Framework.Utils.Helper.MessageHelper.ShowError("更新失败！");
            }

            finally
            {
                if (pUpdateCursor != null)
                {
                    ComReleaser.ReleaseCOMObject(pUpdateCursor);
                }
            }

        }

        /// <summary>
        /// Builds a number of the form XZQDM + "DF" + 5-digit sequence. For example, xzqdm "110105"
        /// with sequence 12 gives "110105DF00012". Sequences of 100000 or more are not padded and
        /// become longer. A JCBH whose sequence is not a number is passed over.
        /// </summary>
        private string GetMaxJCBH(IFeatureClass fc, string xzqdm)
        {
            string result = "";
            string strYear = xzqdm + "DF";
            // Only the first call after the counter is reset scans the data; that scan still
            // counts the duplicated numbers, so new numbers start above them.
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
                    // The JCBH values are sorted in descending order as strings. Every row is
                    // read, and its characters from index 8 onward are parsed as the sequence,
                    // which assumes a 6-digit code plus "DF"; the largest sequence is kept.
                    pTableSort.set_Ascending("JCBH", false);
                    pTableSort.Sort(null);
                    ICursor myCursor = pTableSort.Rows;
                    IRow pRow = myCursor.NextRow();
                    if (pRow != null)
                    {
                        int max = 0;
                        int value = 0;
                        while (pRow != null)
                        {
                            string s1 = pRow.get_Value(fid).ToString();
                            // A number too short to hold a sequence, such as an empty one, is
                            // passed over.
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
            int nullNum = 5 - maxXH.ToString().Length;
            string xhStr = maxXH.ToString();
            for (int i = 0; i < nullNum; i++)
            {
                xhStr = 0.ToString() + xhStr;
            }
            result = strYear + xhStr;
            return result;
        }
        /// <summary>
        /// The tool is available regardless of edit state or layer.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return true;
            }
        }
        public override void Refresh(int hDC)
        {

        }
    }
}
