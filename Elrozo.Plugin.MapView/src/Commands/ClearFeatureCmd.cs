/*
 * Deletes data from the feature layer that is focused in the table of contents. OnCreate binds the
 * hook helper. OnClick reads the focused layer from the hook's custom property and picks the
 * warning text from the workspace type, then asks for confirmation. After a Yes, it starts an edit
 * session for a remote workspace, or refuses for local data while editing is underway. It then
 * deletes annotation rows by SQL and other rows through a filtered table delete, refreshes the
 * map, saves edits for remote layers and reports the result. Failures close the progress bar,
 * abort the current operation for remote layers and show the exception.
 */
namespace Elrozo.Plugin.MapView.Commands
{
    using ESRI.ArcGIS.ADF.BaseClasses;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Controls;
    using ESRI.ArcGIS.Geodatabase;
    using KGIS.Framework.AE.ExtensionMethod;
    using KGIS.Framework.Platform.Helper;
    using KGIS.Framework.Utils;
    using KGIS.Framework.Utils.Helper;
    using Elrozo.Plugin.MapView.Models;
    using Elrozo.Plugin.MapView.Views;
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Deletes every row, or a filtered subset, of the selected layer's feature class after the
    /// user confirms.
    /// </summary>
    public class ClearFeatureCmd : BaseCommand
    {
        /// <summary>
        /// Created on the first click and reused by later clicks; it starts the session for remote
        /// layers and is checked for an active session on local ones.
        /// </summary>
        private EngineEditorClass editor = null;
        private IHookHelper m_hookHelper = null;
        public override void OnCreate(object hook)
        {
            // Each OnCreate makes a new helper, so any earlier one is replaced.
            m_hookHelper = new HookHelperClass();
            m_hookHelper.Hook = hook;
        }

        public override void OnClick()
        {
            IFeatureLayer selectedLayer = null;
            IFeatureClass featureClass = null;
            IWorkspace ws = null;
            ITable table = null;
            try
            {
                if (editor == null)
                {
                    editor = new EngineEditorClass();
                }

                // The custom property holds the item the user picked. Anything that is not a
                // feature layer leaves selectedLayer null, and the click ends without a prompt.
                object customFocusMap = m_hookHelper.GetCustomProperty();
                if (customFocusMap != null && customFocusMap is ESRI.ArcGIS.Carto.ILayer)
                {
                    if (customFocusMap is IFeatureLayer)
                    {
                        selectedLayer = customFocusMap as IFeatureLayer;
                    }
                }

                if (selectedLayer != null)
                {
                    string warmingInfo = string.Empty;
                    IDataset dataset = selectedLayer.FeatureClass as IDataset;
                    // A folder path with no extension plus an existing .shp file means a local
                    // shapefile, which changes only the warning text.
                    string path = dataset.Workspace.PathName;
                    // For a workspace folder named data and a dataset named roads, extension is
                    // empty and shpfile becomes data\roads.shp, so the shapefile wording is used.
                    string extension = Path.GetExtension(path);
                    string shpname = dataset.Name;
                    string shpfile = Path.Combine(path, shpname + ".shp");
                    if ((selectedLayer.FeatureClass as FeatureClass).Workspace.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
                    {
                        warmingInfo = string.Format("当前为网络版图层，是否确定要清除{0}数据？清除后所有用户数据都被清除，且不可恢复，请谨慎操作！", selectedLayer.Name);
                    }
                    else if (string.IsNullOrWhiteSpace(extension) && File.Exists(shpfile))
                    {
                        warmingInfo = string.Format("是否确定要清除本地'{0}'文件的数据？清除后数据不可恢复，请谨慎操作！", shpfile);
                    }
                    else
                    {
                        warmingInfo = string.Format("是否确定要清除{0}数据？清除后数据不可恢复，请谨慎操作！", selectedLayer.Name);
                    }
                    // Any answer other than Yes leaves the data untouched.
                    if (MessageHelper.ShowYesNoAndTips(warmingInfo) == DialogResult.Yes)
                    {

                        //检测编辑状态
                        if ((selectedLayer.FeatureClass as FeatureClass).Workspace.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
                        {
                            // Remote workspaces get an edit session here; StopEditing(true) saves
                            // it after the delete, and AbortOperation in the catch handles a
                            // failure.
                            editor.StartEditing((selectedLayer.FeatureClass as FeatureClass).Workspace, m_hookHelper.FocusMap);
                        }
                        else
                        {
                            // Local data is deleted outside any edit session, so the delete is
                            // refused while the editor is in any editing state.
                            if (editor.EditState != esriEngineEditState.esriEngineStateNotEditing)
                            {
                                MessageHelper.ShowTips("请先停止编辑！");
                                return;
                            }
                        }

                        // The progress bar opens only after the confirmation and edit-state
                        // checks, so the earlier returns have no bar to close.
                        ProgressHelper.ShowProcessBar("正在删除数据，请稍候...", true);

                        featureClass = selectedLayer.FeatureClass;
                        // Annotation classes are emptied with a raw SQL delete on the workspace
                        // instead of a filtered row delete.
                        if (featureClass.FeatureType == esriFeatureType.esriFTAnnotation)
                        {
                            ws = (selectedLayer as IDataset).Workspace;
                            // The dataset name is used as the table name with no WHERE clause, so
                            // every annotation row is removed.
                            ws.ExecuteSQL(string.Format("delete from {0}", (selectedLayer.FeatureClass as IDataset).Name));
                        }
                        else
                        {
                            // For these three layer names, when an SJLY field exists, only rows
                            // with the matching SJLY code are deleted; every other layer loses all
                            // its rows.
                            int field = featureClass.FindField("SJLY");
                            // The WhereClause decides which rows go. For example, a layer named
                            // 自主变更图斑 with an SJLY field loses only the rows whose SJLY is '2' and
                            // keeps the rows with other codes.
                            IQueryFilter queryFilter = new QueryFilterClass();
                            if (selectedLayer.Name == "国家监测图斑" && (field != -1))
                            {
                                queryFilter.WhereClause = string.Format("SJLY='1'");
                            }
                            else if (selectedLayer.Name == "自主变更图斑" && (field != -1))
                            {
                                queryFilter.WhereClause = string.Format("SJLY='2'");
                            }
                            else if (selectedLayer.Name == "无人机举证图斑" && (field != -1))
                            {
                                queryFilter.WhereClause = string.Format("SJLY='3'");
                            }
                            else
                            {
                                // 1=1 matches every row, so the whole feature class is emptied.
                                queryFilter.WhereClause = string.Format("1=1");
                            }

                            table = (ITable)featureClass;
                            // The delete runs on the table view of the feature class, using the
                            // filter built above.
                            table.DeleteSearchedRows(queryFilter);
                        }
                        // The map is refreshed through the stock refresh command so the deleted
                        // features disappear from view.
                        ControlsMapRefreshViewCommandClass controlsMapRefreshCmd = new ControlsMapRefreshViewCommandClass();
                        controlsMapRefreshCmd.OnCreate(m_hookHelper.Hook);
                        controlsMapRefreshCmd.OnClick();
                        //如果是网络版图层                        
                        if ((selectedLayer.FeatureClass as FeatureClass).Workspace.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
                        {
                            // Edits are saved only for remote layers, matching the session started
                            // above.
                            editor.StopEditing(true);
                        }
                        ProgressHelper.CloseProcessBar();
                        MessageHelper.ShowTips("图层数据清除成功。");
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception E)
            {
                // The bar is closed here as well, because an exception can skip the close on the
                // success path.
                ProgressHelper.CloseProcessBar();
                //如果是网络版图层，清除失败，撤销编辑
                if ((selectedLayer.FeatureClass as FeatureClass).Workspace.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
                {
                    // For remote layers, the open edit operation is aborted after a failure
                    // instead of being saved.
                    editor.AbortOperation();
                }
                MessageHelper.ShowTips("清除图层数据异常：" + E);
                LogAPI.Debug("清除图层数据异常：" + E);
            }
        }
        public override bool Enabled
        {
            get
            {              
                // Enablement is left to the base command's own rule.
                return base.Enabled;
            }
        }
        public override string Caption
        {
            get
            {
                return "清除图层数据";
            }
        }
    }
}
