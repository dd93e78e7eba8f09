/*
 * Toggles one snapping type in the snapping environment obtained from the hook's extension
 * manager; subclasses choose the type through SnappingType. The environment holds a single flag
 * set of snapping types, so the command ORs its own flag in when switched on and XORs it out when
 * switched off. Whenever the environment is available, Checked reads the flag back from it, which
 * keeps the button in step with changes made by other commands. It is enabled only during an edit
 * session.
 */
namespace Elrozo.Plugin.MapView.Commands
{
    using ESRI.ArcGIS.ADF.BaseClasses;
    using ESRI.ArcGIS.Controls;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.SystemUI;
    using KGIS.Framework.Maps;
    using KGIS.Framework.Utils;
    using Elrozo.Plugin.MapView.Interface;
    using System;
    using System.Collections.Generic;
    using ESRI.ArcGIS.Carto;

    public class BaseSnapCommand2 : ICheckBarItem, ICommand
    {
        private EngineEditorClass m_editor = new EngineEditorClass();
        private ISnappingEnvironment snapEnv = null;
        private IHookHelper m_hookHelper;
        private Boolean IsChecked = false;
        private List<IFeatureLayer> layers = new List<IFeatureLayer>();
        private IMapService _MapService;
        /// <summary>
        /// The base value is no snapping type; subclasses such as BoundarySnapCommand override it.
        /// </summary>
        public virtual esriSnappingType SnappingType
        {
            get
            {
                return esriSnappingType.esriSnappingTypeNone;
            }
        }
        public Boolean Checked
        {
            get
            {
                if (snapEnv != null)
                {
                    // IsChecked is overwritten here, so the next OnClick toggles from the
                    // environment's state as of the last Checked read, not from the command's own
                    // earlier value.
                    IsChecked = (snapEnv.SnappingType & SnappingType) == SnappingType;
                }
                return IsChecked;
            }
        }
        public virtual void OnCreate(object hook)
        {
            try
            {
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

                IHookHelper2 helper = m_hookHelper as IHookHelper2;
                if (helper != null)
                {
                    IExtensionManager exManager = helper.ExtensionManager;
                    if (exManager != null)
                    {
                        // Looks up the snapping extension by class ID; if it is not found, snapEnv
                        // stays null and the Checked getter returns the stored flag.
                        IExtension extension = exManager.FindExtension(new UIDClass() { Value = "{E07B4C52-C894-4558-B8D4-D4050018D1DA}" });
                        if (extension != null)
                        {
                            snapEnv = extension as ISnappingEnvironment;
                            // Every OnCreate that finds the environment replaces its snapping
                            // types with endpoint, vertex and edge and discards any types set
                            // before, so commands for these types read as checked right after
                            // creation.
                            snapEnv.SnappingType = esriSnappingType.esriSnappingTypeEndpoint | esriSnappingType.esriSnappingTypeVertex | esriSnappingType.esriSnappingTypeEdge;
                        }
                    }
                }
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
                // When snapEnv is null the flag is still toggled, but nothing else changes.
                IsChecked = !IsChecked;
                //点击该菜单时首先检查是否已经被选中
                if (IsChecked)
                {
                    //当捕捉环境不为空，且还未设置该属性时，将其设置
                    if (snapEnv != null)
                    {
                        // Example: with Endpoint|Vertex set and this type Edge, the result is
                        // Endpoint|Vertex|Edge; if Edge is already present, nothing is written.
                        if (!((snapEnv.SnappingType & SnappingType) == SnappingType))
                        {
                            snapEnv.SnappingType = (snapEnv.SnappingType | SnappingType);
                        }
                    }
                }
                else
                {
                    //当捕捉环境不为空，且该属性在捕捉环境内容包含时，将属性还原
                    if (snapEnv != null && (snapEnv.SnappingType & SnappingType) == SnappingType)
                    {
                        // A zero XOR means this type was the only one set, so the environment is
                        // set to no snapping; otherwise XOR removes just this type, e.g.
                        // Endpoint|Edge minus Edge leaves Endpoint.
                        if ((snapEnv.SnappingType ^ SnappingType) == 0)
                        {
                            snapEnv.SnappingType = esriSnappingType.esriSnappingTypeNone;
                        }
                        else
                        {
                            if (snapEnv != null && (snapEnv.SnappingType & SnappingType) == SnappingType)
                            {
                                snapEnv.SnappingType = (snapEnv.SnappingType ^ SnappingType);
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

        public Int32 Bitmap { get { return 0; } }

        public String Caption { get { return ""; } }

        public String Category { get { return ""; } }

        public Boolean Enabled { get { return m_editor.EditState == esriEngineEditState.esriEngineStateEditing; } }

        public Int32 HelpContextID { get { return 0; } }

        public String HelpFile { get { return ""; } }

        public String Message { get { return ""; } }

        public String Name { get { return ""; } }

        public virtual String Tooltip { get { return ""; } }
    }
}
