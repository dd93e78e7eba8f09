/*
 * Toggles a set of snapping-type flags on a snapping environment that it finds through the hook's
 * extension manager. OnCreate wraps the hook in a hook helper, looks up an extension by a fixed
 * class ID and resets that environment's snapping type to endpoint, vertex and edge. Checked
 * reports whether every flag in SnappingType is present, and OnClick flips the cached state and
 * adds or removes exactly those flags with bitwise operations. Subclasses pick the flags by
 * overriding SnappingType. The command is enabled only while the engine editor is editing.
 */
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.SystemUI;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Maps;
using KGIS.Framework.Utils;
using System;

namespace Elrozo.Plugin.EngineEditor.Commands
{
    public class BaseSnapCmd : ICommand
    { 
       
        /// <summary>
        /// Left null after OnCreate if the hook had no active view or creation threw, so a later
        /// OnCreate builds a new helper and tries again.
        /// </summary>
        private IHookHelper m_hookHelper;
       
        private IMapService _MapService;

        /// <summary>
        /// Used only to read the edit state for Enabled.
        /// </summary>
        EngineEditorClass m_editor = new EngineEditorClass();

        /// <summary>
        /// With the base value None, the test (x &amp; None) == None always holds, so Checked is
        /// true whenever the environment was found, and OnClick leaves the snapping type unchanged.
        /// </summary>
        public virtual esriSnappingType SnappingType
        {
            get
            {
                return esriSnappingType.esriSnappingTypeNone;
            }
        }

        /// <summary>
        /// Stays null until OnCreate finds the extension; every use below checks for null first.
        /// </summary>
        ISnappingEnvironment snapEnv = null;

        /// <summary>
        /// Cached toggle state, rewritten on each read of Checked; OnClick flips whatever value was
        /// last stored here.
        /// </summary>
        bool IsChecked = false;

        /// <summary>
        ///核实IS成员数值
        /// </summary>
        public bool Checked
        {
            get
            {
                // All requested flags must be set; for example, requesting Endpoint|Vertex against
                // an environment with only Endpoint gives Endpoint, which is not equal to the
                // request, so the result is false.
                IsChecked = snapEnv != null && (snapEnv.SnappingType & SnappingType) == SnappingType;
                return IsChecked;
            }
        }

        public virtual void OnCreate(object hook)
        {
            try
            {
                // With a null hook nothing is set up, so snapEnv stays null and Checked returns
                // false.
                if (hook == null)
                    return;

                // The helper is created once, so later calls keep the first hook.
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
                //得到Snapping对象
                IHookHelper2 pHookHelper2 = m_hookHelper as IHookHelper2;
                if (pHookHelper2 != null)
                {
                    IExtensionManager pExtensionManager = pHookHelper2.ExtensionManager;
                    if (pExtensionManager != null)
                    {
                        // If no extension has this class ID, snapEnv stays null and the command
                        // does nothing when clicked.
                        IExtension pExt = pExtensionManager.FindExtension(new UIDClass { Value = "{E07B4C52-C894-4558-B8D4-D4050018D1DA}" });
                        if (pExt != null)
                        {
                            snapEnv = pExt as ISnappingEnvironment;
                            // Each instance overwrites the environment's snapping type when it is
                            // created, so whatever snapping state existed before is reset to
                            // endpoint, vertex and edge.
                            snapEnv.SnappingType = esriSnappingType.esriSnappingTypeEndpoint | esriSnappingType.esriSnappingTypeVertex | esriSnappingType.esriSnappingTypeEdge;
                        }
                    }
                }
            }
            catch (Exception ex)
            { 
                // The error is logged and the helper is dropped; snapEnv keeps any value it
                // already had.
                LogAPI.Debug("加载 BaseSnap 类时失败，异常原因: " + ex + " ; ");
                m_hookHelper = null;
            }
        }

        public virtual void OnClick()
        {

            try
            {

                // The new state is the opposite of the value cached by the last read of Checked.
                IsChecked = !IsChecked;
                if (IsChecked)
                {
                    if (snapEnv != null)
                    {
                        // The flags are OR-ed in only when at least one of them is missing.
                        if (!((snapEnv.SnappingType & SnappingType) == SnappingType))
                        {
                            snapEnv.SnappingType = snapEnv.SnappingType | SnappingType;
                        }

                    }
                }
                else
                {
                    // Flags are removed only when all of them are set; a partial match is left as
                    // it is.
                    if (snapEnv != null && (snapEnv.SnappingType & SnappingType) == SnappingType)
                    {
                        //异或运算，则去掉相应捕捉类型
                        //左右参数相同 a^a =false, 去除自身的捕捉类型
                        if ((snapEnv.SnappingType ^ SnappingType) == esriSnappingType.esriSnappingTypeNone)
                        {
                            snapEnv.SnappingType = esriSnappingType.esriSnappingTypeNone;
                        }
                        else
                        {
                            if (snapEnv != null && (snapEnv.SnappingType & SnappingType) == SnappingType)
                            {
                                // All the flags are known to be set here, so XOR clears just those
                                // bits; for example, Endpoint|Vertex|Edge ^ Edge leaves
                                // Endpoint|Vertex.
                                snapEnv.SnappingType = snapEnv.SnappingType ^ SnappingType;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, and IsChecked stays flipped.
                LogAPI.Debug(ex);
            }
            finally
            {
            }


        }


        /// <summary>
        /// 位图句柄
        /// </summary>
        public int Bitmap
        {
            // No bitmap, and the text properties below return empty strings.
            get { return 0; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Caption
        {
            get { return ""; }
        }

        /// <summary>
        /// 类别
        /// </summary>
        public string Category
        {
            get { return ""; }
        }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Snapping can be toggled only during an edit session.
                return m_editor.EditState == esriEngineEditState.esriEngineStateEditing;
            }
        }

        public int HelpContextID
        {
            get { return 0; }
        }

        public string HelpFile
        {
            get { return ""; }
        }

        public string Message
        {
            get { return ""; }
        }

        public string Name
        {
            get { return ""; }
        }

        public virtual string Tooltip
        {
            get { return ""; }
        }
         
    }



}
