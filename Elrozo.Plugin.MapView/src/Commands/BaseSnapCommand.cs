/*
 * Toggles one snap mode on the feature snap agents of the engine editor's snap environment, with
 * one agent per visible feature layer; subclasses choose the mode through HitPartType. Each
 * agent's HitType is a flag set, so several commands can share the same agents. Turning a mode on
 * ORs its flag in, turning it off XORs it out, and all agents are cleared once no other mode
 * remains. The Checked getter also rebuilds the agents when the count of cached visible layers no
 * longer matches the agent count. The command is enabled only while the editor is in an edit
 * session.
 */
namespace Elrozo.Plugin.MapView.Commands
{
    using ESRI.ArcGIS.Controls;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.SystemUI;
    using KGIS.Framework.Maps;
    using KGIS.Framework.Utils;
    using Elrozo.Plugin.MapView.Interface;
    using System;
    using System.Collections.Generic;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;

    public class BaseSnapCommand : ICheckBarItem, ICommand
    {
        /// <summary>
        /// OnCreate takes the snap environment from this editor object, so OnCreate must run before
        /// Checked, OnClick or OnClickReal touch snapEnv.
        /// </summary>
        private EngineEditorClass m_editor = new EngineEditorClass();
        private IEngineSnapEnvironment snapEnv = null;
        private IHookHelper m_hookHelper;
        private Boolean IsChecked = false;
        /// <summary>
        /// Cached list of visible feature layers; OnCreate sets it to null so the Checked getter
        /// refetches it on first use, and each switch-on click replaces it.
        /// </summary>
        private List<IFeatureLayer> layers = new List<IFeatureLayer>();
        private IMapService _MapService;
        /// <summary>
        /// The base value is no hit type, so a subclass must override this to give the command a
        /// mode to toggle.
        /// </summary>
        public virtual esriGeometryHitPartType HitPartType
        {
            get
            {
                return esriGeometryHitPartType.esriGeometryPartNone;
            }
        }
        public Boolean Checked
        {
            get
            {
                // Resynchronisation happens only while some agent exists; with no agents the
                // stored flag is returned as is.
                if (snapEnv.SnapAgentCount != 0)
                {
                    if (layers == null || !(layers.Count > 0))
                    { 
                        layers = MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>(); 
                    }
                    // A differing count means layers were added, removed or hidden since the
                    // agents were built, so the agents are rebuilt for the cached list and each
                    // gets the first agent's HitType, keeping whatever modes were on; the cached
                    // list is refetched only when null or empty.
                    if (!(layers.Count == snapEnv.SnapAgentCount))
                    {
                        //当图层数目发生变化时，重新设置
                        esriGeometryHitPartType hitPartTypeTempValue = (snapEnv.get_SnapAgent(0) as IEngineFeatureSnapAgent).HitType;

                        //清除上个空间图层的捕捉代理
                        snapEnv.ClearSnapAgents();

                        //更新当前的捕捉代理 
                        foreach (IFeatureLayer layer in layers)
                        {
                            IEngineFeatureSnapAgent agent = new EngineFeatureSnapClass();
                            agent.FeatureClass = layer.FeatureClass;
                            agent.HitType = hitPartTypeTempValue;
                            snapEnv.AddSnapAgent(agent);
                        }
                    }
                }
                // IsChecked is changed only by OnClick and OnClickReal and is never read back from
                // the agents.
                return IsChecked;
            }
        }
        public virtual void OnCreate(object hook)
        {
            try
            {
                // snapEnv is assigned before the hook checks, so it is set even when the hook is
                // null or has no active view.
                snapEnv = m_editor as IEngineSnapEnvironment;
                if (hook == null)
                {
                    return;
                }
                if (m_hookHelper == null)
                {
                    m_hookHelper = new HookHelperClass();
                    m_hookHelper.Hook = hook;
                }
                if (m_hookHelper.ActiveView == null)
                {
                    m_hookHelper = null;
                    return;
                }
                layers = null;
            }
            catch (Exception ex)
            {
                LogAPI.Debug("加载 BaseSnap 类时失败，异常原因: " + ex + " ; ");
                m_hookHelper = null;
            }

        }
        public virtual void OnClick()
        {
            try
            {
                // Tolerance is set on every click, whichever way the toggle goes, and overwrites
                // the 150 that OnClickReal sets.
                snapEnv.SnapTolerance = 15;
                IsChecked = !IsChecked;
                if (IsChecked)
                {
                    layers = MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();
                    if (!(layers.Count > 0))
                    {
                        layers = MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();
                    }
                    if (snapEnv.SnapAgentCount != layers.Count)
                    {
                        // Modes already active on the existing agents are kept alongside this one.
                        esriGeometryHitPartType hitPartTypeTempValue = HitPartType;
                        // Example: if the first agent has Vertex and this command's mode is
                        // Boundary, every new agent gets Vertex|Boundary; with no agents yet, the
                        // new agents get this mode alone.
                        IEngineFeatureSnapAgent firstSnapAgent = snapEnv.SnapAgentCount > 0 ? snapEnv.get_SnapAgent(0) as IEngineFeatureSnapAgent : null;
                        if (firstSnapAgent != null)
                        {
                            hitPartTypeTempValue = firstSnapAgent.HitType | HitPartType;
                        }

                        //首先更新所有捕捉代理，清空捕捉代理目标图层
                        snapEnv.ClearSnapAgents();

                        //遍历所有可能涉及捕捉的图层，添加捕捉目标
                        foreach (IFeatureLayer layer in layers)
                        {
                            IEngineFeatureSnapAgent agent = new EngineFeatureSnapClass();
                            agent.FeatureClass = layer.FeatureClass;
                            agent.HitType = hitPartTypeTempValue;
                            snapEnv.AddSnapAgent(agent);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < snapEnv.SnapAgentCount; i++)
                        {
                            IEngineFeatureSnapAgent tempSnapAgent = snapEnv.get_SnapAgent(i) as IEngineFeatureSnapAgent;
                            // Only agents missing this flag are changed, and the OR leaves their
                            // other flags as they are.
                            if (tempSnapAgent != null && (tempSnapAgent.HitType & HitPartType) != HitPartType)
                            {
                                tempSnapAgent.HitType = tempSnapAgent.HitType | HitPartType;
                            }
                        }
                    }
                }
                else
                {
                    //首先检查是否有捕捉代理，清空捕捉代理目标图层
                    if (snapEnv.SnapAgentCount > 0)
                    {
                        // The decision is made from the first agent alone; if that agent lacks
                        // this mode, nothing is changed, whatever the other agents hold.
                        IEngineFeatureSnapAgent tempSnapAgent = snapEnv.get_SnapAgent(0) as IEngineFeatureSnapAgent;
                        if (tempSnapAgent != null && (tempSnapAgent.HitType & HitPartType) == HitPartType)
                        {
                            // XOR with a flag known to be present clears it, so a zero result
                            // means this was the agent's only mode and all agents are removed.
                            // Example: HitType Vertex with this mode Vertex gives zero;
                            // Vertex|Boundary gives Boundary and takes the else branch.
                            if ((tempSnapAgent.HitType ^ HitPartType) == 0)
                            {
                                snapEnv.ClearSnapAgents();
                            }
                            else
                            {
                                for (int i = 0; i < snapEnv.SnapAgentCount; i++)
                                {
                                    IEngineFeatureSnapAgent tempSnapAgent2 = snapEnv.get_SnapAgent(i) as IEngineFeatureSnapAgent;
                                    if (tempSnapAgent2 != null && (tempSnapAgent2.HitType & HitPartType) == HitPartType)
                                    {
                                        // Clears just this mode's flag on each agent that has it
                                        // and leaves the other modes set.
                                        tempSnapAgent2.HitType = (tempSnapAgent2.HitType ^ HitPartType);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogAPI.Debug(ex);
            }
        }

        /// <summary>
        /// Same toggle as OnClick, but with tolerance 150 and no exception handling, so errors
        /// reach the caller. A rebuild here gives new agents this mode alone, which drops any other
        /// modes the old agents had.
        /// </summary>
        public virtual void OnClickReal()
        {
            snapEnv.SnapTolerance = 150;

            IsChecked = !IsChecked;
            if (IsChecked)
            {
                layers = MapsManager.Instance.MapService.GetAllVisibleLayerInMap<IFeatureLayer>();
                if (snapEnv.SnapAgentCount != layers.Count)
                {
                    //首先更新所有捕捉代理，清空捕捉代理目标图层
                    snapEnv.ClearSnapAgents();

                    //遍历所有可能涉及捕捉的图层，添加捕捉目标
                    foreach (IFeatureLayer layer in layers)
                    {
                        IEngineFeatureSnapAgent agent = new EngineFeatureSnapClass();
                        agent.FeatureClass = layer.FeatureClass;
                        agent.HitType = HitPartType;
                        snapEnv.AddSnapAgent(agent);
                    }
                }
                else
                {
                    for (int i = 0; i < snapEnv.SnapAgentCount; i++)
                    {
                        IEngineFeatureSnapAgent tempSnapAgent = snapEnv.get_SnapAgent(i) as IEngineFeatureSnapAgent;
                        if (tempSnapAgent != null && (tempSnapAgent.HitType & HitPartType) != HitPartType)
                        {
                            tempSnapAgent.HitType = tempSnapAgent.HitType | HitPartType;
                        }
                    }
                }
            }
            else
            {
                //首先检查是否有捕捉代理，清空捕捉代理目标图层
                if (snapEnv.SnapAgentCount > 0)
                {
                    IEngineFeatureSnapAgent tempSnapAgent = snapEnv.get_SnapAgent(0) as IEngineFeatureSnapAgent;
                    if (tempSnapAgent != null && (tempSnapAgent.HitType & HitPartType) == HitPartType)
                    {
                        if ((tempSnapAgent.HitType ^ HitPartType) == 0)
                        {
                            snapEnv.ClearSnapAgents();
                        }
                        else
                        {
                            for (int i = 0; i < snapEnv.SnapAgentCount; i++)
                            {
                                IEngineFeatureSnapAgent tempSnapAgent2 = snapEnv.get_SnapAgent(i) as IEngineFeatureSnapAgent;
                                if (tempSnapAgent2 != null && (tempSnapAgent2.HitType & HitPartType) == HitPartType)
                                {
                                    tempSnapAgent2.HitType = (tempSnapAgent2.HitType ^ HitPartType);
                                }
                            }
                        }
                    }
                }
            }
        }

        public Int32 Bitmap { get { return 0; } }

        public String Caption { get { return ""; } }

        public String Category { get { return ""; } }

        /// <summary>
        /// Tied to the editor's state rather than to the layers, so the command is disabled
        /// whenever no edit session is running.
        /// </summary>
        public Boolean Enabled { get { return m_editor.EditState == esriEngineEditState.esriEngineStateEditing; } }

        public Int32 HelpContextID { get { return 0; } }

        public String HelpFile { get { return ""; } }

        public String Message { get { return ""; } }

        public String Name { get { return ""; } }

        public virtual String Tooltip { get { return ""; } }
    }
}
