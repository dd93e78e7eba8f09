/*
 * Provides a toolbar drop-down of editable layers, bound to a DevExpress BarEditItem, and keeps it
 * in step with the ArcGIS Engine editor's target layer in both directions. SetBarEditItem
 * configures the combo box and subscribes to the editor's start-editing and target-layer events.
 * Starting a session fills the list, and picking an item sets the target layer and makes the
 * create-feature task current. A target change made elsewhere moves the selected item, and Enabled
 * clears the shown value whenever no session is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Utils.Enum;
using ESRI.ArcGIS.SystemUI;
using KGIS.Framework.Platform;
using ESRI.ArcGIS.Geometry;
using KGIS.Framework.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using KGIS.Framework.Maps;
using ESRI.ArcGIS.Display;
using Elrozo.Plugin.EngineEditor.Model;
using ESRI.ArcGIS.Geodatabase;
using DevExpress.XtraEditors.Repository;
using ESRI.ArcGIS.Carto;

namespace Elrozo.Plugin.EngineEditor.Commands.Commands
{
    /// <summary>
    /// 图层列表下拉框工具
    /// </summary>
    public class ControlLayerListToolCommandClass : KGIS.Framework.Commands.BaseMenuCommand, KGIS.Framework.Menus.ICombox
    {
        /// <summary>
        /// Editor whose session, target layer and tasks the drop-down reads and changes.
        /// </summary>
        EngineEditorClass editor = new EngineEditorClass();
        private DevExpress.XtraBars.BarEditItem _baritem = null;
        /// <summary>
        /// Null until SetBarEditItem is given a BarEditItem.
        /// </summary>
        public object BarEditItem
        {
            get { return _baritem; }
        }
        public bool IsShowCaption
        {
            get { return true; }
        }
        /// <summary>
        /// Created on the first switch to the create-feature task, then reused on later switches.
        /// </summary>
        private ControlsEditingEditTool editTool = null;
        public override bool Enabled
        {
            get
            {
                // Enabled is polled by the host, so the shown layer is cleared soon after editing
                // stops.
                if (editor.EditState != esriEngineEditState.esriEngineStateEditing)
                {
                    if(_baritem!=null)
                        _baritem.EditValue = null;
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public override void OnClick()
        {
        }

        /// <summary>
        /// A null target clears the combo box. With an item already shown, the value moves only
        /// when both the layer name and the dataset BrowseName differ. For example, with layer A of
        /// dataset X shown and the target set to layer B of dataset X, A stays selected.
        /// </summary>
        private void Editor_OnTargetLayerChanged()
        {
            try
            {
                IFeatureLayer editLayer = editor.TargetLayer as IFeatureLayer;
                if (editLayer == null)
                {
                    _baritem.EditValue = null;
                }
                else
                {
                    IFeatureLayer currentEditLayer = null;
                    if (_baritem != null && _baritem.EditValue != null && _baritem.EditValue is CboItemEntity)
                    {
                        currentEditLayer = (_baritem.EditValue as CboItemEntity).Value as IFeatureLayer;
                        if (currentEditLayer != null && editLayer.Name != currentEditLayer.Name && !((IDataset)(currentEditLayer.FeatureClass as ESRI.ArcGIS.Geodatabase.FeatureClass)).BrowseName.Equals(((IDataset)(editLayer.FeatureClass as ESRI.ArcGIS.Geodatabase.FeatureClass)).BrowseName))
                        {
                            // If no item holds the target layer, FirstOrDefault gives null and the
                            // combo box is cleared.
                            _baritem.EditValue = comboxEdit.Items.OfType<CboItemEntity>().FirstOrDefault(i => i.Value == editLayer);
                        }
                    }
                    else
                    {
                        _baritem.EditValue = comboxEdit.Items.OfType<CboItemEntity>().FirstOrDefault(i => i.Value == editLayer);
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("同步目标图层下拉框异常 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("同步目标图层下拉框异常 时异常信息结束");
            }
        }

        private void editor_OnStartEditing()
        {
            CreateCombox();
        }
        /// <summary>
        /// Rebuilt at the start of every edit session from all feature layers in the map. Item IDs
        /// count from 0 over the kept layers only, so layers L1, L2 and L3 with L2 filtered out get
        /// IDs 0 and 1.
        /// </summary>
        private void CreateCombox()
        {
            try
            {
                List<IFeatureLayer> layers = MapsManager.Instance.MapService.GetAllLayerInMap<IFeatureLayer>();
                if (comboxEdit.Items.Count > 0)
                {
                    comboxEdit.Items.Clear();
                }
                int num = 0;
                foreach (IFeatureLayer layer in layers)
                {
                    // Only layers stored in the workspace being edited are offered, and layers in
                    // the "变更成果库" dataset are left out. A standalone feature class with no feature
                    // dataset is offered as well.
                    if (layer != null && layer.FeatureClass != null && ((IDataset)(layer.FeatureClass as ESRI.ArcGIS.Geodatabase.FeatureClass)).Workspace.PathName == editor.EditWorkspace.PathName && (layer.FeatureClass.FeatureDataset == null || layer.FeatureClass.FeatureDataset.BrowseName != "变更成果库"))
                    {
                        CboItemEntity cboItemEntity = new CboItemEntity();
                        cboItemEntity.Text = layer.Name;
                        cboItemEntity.Value = layer;
                        cboItemEntity.ID = num++;
                        comboxEdit.Items.Add(cboItemEntity);
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("初始化图层列表工具 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("初始化图层列表工具 时异常信息结束");
            }
        }

        /// <summary>
        /// The current sketch is discarded before the target changes. The chosen layer then becomes
        /// the target with subtype 0.
        /// </summary>
        private void ComboxEdit_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (editor != null)
                {
                    editor.Geometry = null;
                    editor.RefreshSketch();
                }
                IFeatureLayer editLayer = (_baritem.EditValue as CboItemEntity).Value as IFeatureLayer;
                editor.SetTargetLayer(editLayer, 0);
                if (editor != null)
                {
                    // Every task is visited. The create-feature task becomes current and the edit
                    // tool's OnCreate is given the hook, the modify task is left as it is, and
                    // every other task is deactivated.
                    for (int i = 0; i < editor.TaskCount; i++)
                    {
                        IEngineEditTask task = editor.get_Task(i);
                        if (task != null)
                        {
                            if (task.UniqueName.Equals("ControlToolsEditing_CreateNewFeatureTask"))
                            {
                                editor.CurrentTask = task;
                                if (editTool == null)
                                    editTool = new ControlsEditingEditToolClass();
                                editTool.OnCreate(m_hookHelper.Hook);
                            }
                            else if (task.UniqueName.Equals("ControlToolsEditing_ModifyFeatureTask"))
                            {
                                continue;
                            }
                            else
                            {
                                task.Deactivate();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogAPI.Debug("图层切换时工具切换失败，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("图层切换时工具切换失败异常信息结束");
            }
        }

        /// <summary>
        /// The combo box is attached, and its handlers hooked up, only when the host passes a
        /// DevExpress BarEditItem; anything else leaves the drop-down unattached.
        /// </summary>
        public void SetBarEditItem(object barItem)
        {
            // The handlers are added each time a BarEditItem is passed, so passing one twice
            // subscribes twice.
            if (barItem is DevExpress.XtraBars.BarEditItem)
            {
                _baritem = barItem as DevExpress.XtraBars.BarEditItem;
                comboxEdit.AutoHeight = true;
                comboxEdit.TextEditStyle = TextEditStyles.HideTextEditor;
                comboxEdit.DropDownRows = 20;
                comboxEdit.SelectedIndexChanged += ComboxEdit_SelectedIndexChanged;
                editor.OnStartEditing += editor_OnStartEditing;
                editor.OnTargetLayerChanged += Editor_OnTargetLayerChanged;
                _baritem.EditWidth = 120;
                _baritem.Edit = comboxEdit;
            }
        }

        /// <summary>
        /// Created with the command; its item list stays empty until the first edit session starts.
        /// </summary>
        RepositoryItemComboBox comboxEdit = new RepositoryItemComboBox();
    }
}
