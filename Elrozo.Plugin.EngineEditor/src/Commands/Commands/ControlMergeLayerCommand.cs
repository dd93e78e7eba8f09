/*
 * Opens a merge window for the selected features of the current edit session and keeps it in step
 * with the map selection. OnClick checks that editing is on, that a target layer is set and that
 * the selection spans at most one dataset. It then opens the window through ShowMerge if none is
 * open and subscribes to the map service's selection event. Each later selection change rebinds
 * the open window. Closing the window unsubscribes, clears main and broadcasts a refresh notice,
 * so the field main is what tells every method whether a window is open.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using KGIS.Framework.Commands;
using KGIS.Framework.Platform;
using KGIS.Framework.Utils;
using KGIS.Framework.Menus;
using KGIS.Framework.Utils.Enum;
using KGIS.Framework.Utils.Interface;
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.SystemUI;
using System.Windows;
using KGIS.Framework.Maps;
using Elrozo.Plugin.EngineEditor.Views;
using KGIS.Framework.Utils.Helper;
using ESRI.ArcGIS.Geometry;
using Elrozo.Plugin.EngineEditor.Commands.Commands;

namespace Elrozo.Plugin.EngineEditor.Commands.Commands
{
    public class ControlMergeLayerCommand : BaseMenuCommand
    {
        /// <summary>
        /// Set once in OnCreate; OnClick reads its FocusMap for the selection, and ShowMerge hands
        /// it to the window.
        /// </summary>
        private IHookHelper m_hookHelper = null;
        /// <summary>
        /// Edit session that OnClick queries for the edit state and the target layer.
        /// </summary>
        private IEngineEditor m_editor;
        private IEngineEditProperties m_engineEditor;
        // Holds a WPF view: a field of the view's type would stop the class loading where there is no WPF.
        dynamic main = null;
        IFeatureLayer currentLayer = null;
        public ControlMergeLayerCommand()
        {
            m_editor = new EngineEditorClass();
            m_engineEditor = (IEngineEditProperties)m_editor;
        }
        public override void OnCreate(object hook)
        {
            // A null hook leaves the helper unset, so OnClick has no map to read.
            if (hook == null)
                return;
            try
            {
                //Get the hooked Map control
                if (m_hookHelper == null)
                {
                    m_hookHelper = new HookHelperClass();
                    m_hookHelper.Hook = hook;
                }
            }
            catch
            {
                // A helper whose Hook assignment throws is dropped, so a later OnCreate call
                // starts again with a new helper.
                m_hookHelper = null;
            }
        }

        public override void OnClick()
        {
            try
            {
                if (m_editor.EditState != esriEngineEditState.esriEngineStateEditing)
                    return;
                if ((m_editor as EngineEditorClass).TargetLayer == null)
                    return;
                // Selected features grouped by dataset name; see GetSelectedFeaturesDic.
                Dictionary<string, List<IFeature>> dic = GetSelectedFeaturesDic(m_hookHelper.FocusMap);
                // For example, three features selected in one dataset and one in another give two
                // keys, so a message is shown and no window opens. An empty selection gives zero
                // keys and passes.
                if (dic.Keys.Count > 1)
                {
                    MessageHelper.Show("请选择单图层的要素进行合并操作！");
                    return;
                }
                // An open window is reused; a repeat click only renews the subscription.
                if (main == null)
                {
                    ShowMerge(200);
                }
                // Removing the handler before adding it keeps exactly one subscription, however
                // many times the command is clicked. Where the window cannot open (no WPF), the
                // command does not follow the selection.
                MapsManager.Instance.MapService.OnSelectionChanged -= AxMapControl_OnSelectionChanged;
                MapsManager.Instance.MapService.OnSelectionChanged += AxMapControl_OnSelectionChanged;
            }
            catch (Exception e)
            {
                LogAPI.Debug("合并异常：" + e);
            }
        }

        /// <summary>
        /// Walks the map's feature selection and groups the features by the BrowseName of their
        /// table's dataset. It skips features whose shape is null, empty or, unless geoType is
        /// esriGeometryAny, of another geometry type. Features whose table is not an IDataset are
        /// also dropped. It returns null for a null map or a selection that is not an IEnumFeature,
        /// and each list keeps the enumeration order.
        /// </summary>
        public static Dictionary<String, List<ESRI.ArcGIS.Geodatabase.IFeature>> GetSelectedFeaturesDic(ESRI.ArcGIS.Carto.IMap map, esriGeometryType geoType = esriGeometryType.esriGeometryAny)
        {
            if (map == null)
                return null;
            IEnumFeature enumFeature = map.FeatureSelection as IEnumFeature;
            if (enumFeature == null)
                return null;
            Dictionary<String, List<ESRI.ArcGIS.Geodatabase.IFeature>> resultList = new Dictionary<string, List<ESRI.ArcGIS.Geodatabase.IFeature>>();
            // Next returns null once the selection is exhausted, which ends the loop.
            var selectedFeature = enumFeature.Next();
            while (selectedFeature != null)
            {
                if (selectedFeature.Shape != null && !selectedFeature.Shape.IsEmpty && (geoType == esriGeometryType.esriGeometryAny || selectedFeature.Shape.GeometryType == geoType))
                {
                    IDataset dataset = selectedFeature.Table as IDataset;
                    if (dataset != null)
                    {
                        if (resultList.ContainsKey(dataset.BrowseName))
                        {
                            resultList[dataset.BrowseName].Add(selectedFeature);
                        }
                        else
                            resultList.Add(dataset.BrowseName, new List<ESRI.ArcGIS.Geodatabase.IFeature>() { selectedFeature });
                    }
                }

                selectedFeature = enumFeature.Next();
            }
            return resultList;
        }

        /// <summary>
        /// Unsubscribing and clearing main means a later OnClick builds a fresh window, and
        /// selection changes no longer reach this command. SendKeys then sends F1 to the window
        /// that has focus.
        /// </summary>
        void main_Closed(object sender, EventArgs e)
        {
            MapsManager.Instance.MapService.OnSelectionChanged -= AxMapControl_OnSelectionChanged;
            main = null;
            KGIS.Framework.Platform.Platform.Instance.SendMsg(new NotifyMsgPackage { Content = "RefreshTBBGDetail", MsgType = "RefreshTBBGDetail" });
            System.Windows.Forms.SendKeys.Send("{F1}");
        }

        /// <summary>
        /// With a window open, BindData reloads it from the new selection. If main is null, the
        /// window is opened 400 high instead of the 200 that OnClick uses.
        /// </summary>
        void AxMapControl_OnSelectionChanged(object sender, EventArgs e)
        {
            if (main == null)
            {
                ShowMerge(400);
            }
            else
            {
                main.BindData();
            }
        }

        // The merge window is WPF, so it is made apart from the methods that open it.
        private void ShowMerge(double height)
        {
            // main is set and Closed is hooked before the window is shown, so closing always runs
            // main_Closed against this same window.
            FrmMerge frm = new FrmMerge();
            main = frm;
            frm.m_hookHelper = m_hookHelper;
            frm.Closed += main_Closed;
            frm.BindData();
            frm.Width = 400;
            frm.Height = height;
            // Manual placement makes the Left and Top below take effect.
            frm.WindowStartupLocation = WindowStartupLocation.Manual;
            frm.Left = 240;
            frm.Top = 110;
            ExtensionShowWindow.ShowInMainForm(frm);
        }
        /// <summary>
        /// Applies the same checks OnClick makes before it starts. EngineEditorClass is a singleton
        /// in ArcGIS Engine, so a fresh instance reports the shared edit session.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                IEngineEditor m_editor = new EngineEditorClass();
                if (m_editor == null)
                {
                    return false;
                }
                else if (m_editor.EditState != esriEngineEditState.esriEngineStateEditing)
                {
                    return false;
                }
                else if ((m_editor as EngineEditorClass).TargetLayer == null)
                {
                    return false;
                }
                else
                    return true;
            }
        }
    }
}
