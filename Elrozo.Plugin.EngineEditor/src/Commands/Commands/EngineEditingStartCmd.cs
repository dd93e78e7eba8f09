/*
 * Starts an ArcGIS Engine edit session on one workspace of the focus map. GetAllFeatureLayer
 * collects, keyed by workspace path, the workspace behind each feature layer that has a feature
 * class, descending into group layers recursively. The same scan sets IsExistFeatureClass as a
 * side effect. Enabled reruns the scan and allows the command only when no session is open and
 * such a layer was found. OnClick starts editing on the first collected workspace whose path ends
 * with one of three geodatabase names.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Commands;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Geodatabase;
using Elrozo.Plugin.EngineEditor.Commands.Tools;
using Elrozo.Plugin.EngineEditor.Unit;
using KGIS.Framework.Platform;
using KGIS.Framework.Maps;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Interface;

namespace Elrozo.Plugin.EngineEditor.Commands.Commands
{
    public class EngineEditingStartCmd : BaseMenuCommand
    {
        IHookHelper m_hookHelper = null;
        /// <summary>
        /// Enabled resets this to false before each scan, and the scan only ever sets it to true.
        /// </summary>
        bool IsExistFeatureClass { get; set; }
        EngineEditorClass editor = new EngineEditorClass();

        public override void OnClick()
        {
            Dictionary<string, IFeatureWorkspace> dic = GetWorkspace();

            // The comparison is made in lower case, so a path ending in Scheme.GDB matches
            // "scheme.gdb". The first match in the dictionary's enumeration wins and the loop
            // stops. If no path matches, no session is started.
            foreach (string wp in dic.Keys)
            {
                if ((wp.ToLower().EndsWith("scheme.gdb") || wp.ToLower().EndsWith("外业助手.gdb") || wp.ToLower().EndsWith("变更范围成果.gdb")))
                {
                    editor.StartEditing(dic[wp] as IWorkspace, m_hookHelper.FocusMap);
                    break;
                }
            }

        }

        /// <summary>
        /// A null hook leaves the helper unset; a helper whose Hook assignment throws is dropped,
        /// so a later call can retry.
        /// </summary>
        public override void OnCreate(object hook)
        {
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
                m_hookHelper = null;
            }
        }

        public override bool Enabled
        {
            get
            {
                IsExistFeatureClass = false;
                // The dictionary itself is not used here; the call is made for the
                // IsExistFeatureClass flag it sets.
                Dictionary<string, IFeatureWorkspace> dic = GetWorkspace();

                if (editor.EditState == esriEngineEditState.esriEngineStateNotEditing && IsExistFeatureClass)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 获取当前地图的空间
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, IFeatureWorkspace> GetWorkspace()
        {
            Dictionary<string, IFeatureWorkspace> dicWorkspaces = GetAllFeatureLayer();
            return dicWorkspaces;
        }

        /// <summary>
        /// 得到地图中的所有工作空间
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, IFeatureWorkspace> GetAllFeatureLayer()
        {
            // Keys are workspace PathName values, so two layers from the same geodatabase add one
            // entry, kept from the first layer met. Any exception is rethrown unchanged.
            Dictionary<string, IFeatureWorkspace> result = new Dictionary<string, IFeatureWorkspace>();
            try
            {
                for (int i = 0; i < m_hookHelper.FocusMap.LayerCount; i++)
                {
                    ILayer it = m_hookHelper.FocusMap.get_Layer(i);
                    // At the top level every composite layer, annotation layers included, is
                    // handed to the group walker.
                    if (it is ICompositeLayer)
                    {
                        GetAllLayerInGroupLayer<IFeatureLayer>(it as ICompositeLayer, ref result);
                    }
                    else
                    {
                        if (it is IFeatureLayer && (it as IFeatureLayer).FeatureClass != null)
                        {
                            IFeatureClass featureCls = (it as IFeatureLayer).FeatureClass;
                            if (featureCls != null)
                            {
                                IsExistFeatureClass = true;
                                IDataset dataset = featureCls as IDataset;
                                if (!result.ContainsKey(dataset.Workspace.PathName))
                                    result.Add(dataset.Workspace.PathName, dataset.Workspace as IFeatureWorkspace);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// 根据组图层，收集组图层里面所有要素图层的工作空间
        /// </summary>
        /// <remarks>
        /// 可以多级递归</remarks>
        /// <param name="groupLayer">组图层</param>
        /// <param name="result">工作空间集合</param>
        /// <returns>空的图层集合</returns>
        public List<T> GetAllLayerInGroupLayer<T>(ICompositeLayer groupLayer, ref Dictionary<string, IFeatureWorkspace> result)
        {
            List<T> vs = new List<T>();
            if (groupLayer != null && groupLayer.Count > 0)
            {
                for (int i = 0; i < groupLayer.Count; i++)
                {
                    // Inside a group, annotation layers are not descended into. If one is also a T
                    // with a feature class, its workspace is collected like any other layer's.
                    ILayer layer = groupLayer.get_Layer(i);

                    if ((layer is ICompositeLayer) && !(layer is IAnnotationLayer))
                    {
                        GetAllLayerInGroupLayer<T>((layer as ICompositeLayer), ref result);
                    }
                    else
                        if (layer is T && (layer as IFeatureLayer).FeatureClass != null)
                        {
                            IFeatureClass featureCls = (layer as IFeatureLayer).FeatureClass;
                            if (featureCls != null)
                            {
                                IsExistFeatureClass = true;
                                IDataset dataset = featureCls as IDataset;
                                if (!result.ContainsKey(dataset.Workspace.PathName))
                                    result.Add(dataset.Workspace.PathName, dataset.Workspace as IFeatureWorkspace);
                            }
                        }

                }
            }
            return vs;
        }
    }
}
