/*
 * Deletes features by delegating to the editing clear command, and then broadcasts a
 * RefreshTBBGDetail message through Platform so that listeners can refresh. Enabled requires the
 * inherited editor to be editing and to have a target layer.
 */
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using KGIS.Framework.EngineEditor;
using KGIS.Framework.Platform;
using KGIS.Framework.Utils.Interface;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    public class CmdDeleteFeature : BaseToolCmd
    {
        private IHookHelper m_hookHelper;

        private ControlsEditingClearCommandClass controlsEditingClearCommandClass = null;

        public override void OnCreate(object hook)
        {
            // The helper is created once, so the first hook is kept.
            if (null == m_hookHelper)
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
            } 

            base.OnCreate(hook);

            // A new clear command is built on each OnCreate; OnCreate must run before OnClick,
            // because the field is null until then.
            controlsEditingClearCommandClass = new ControlsEditingClearCommandClass();
            controlsEditingClearCommandClass.OnCreate(hook);
        }

        public override void OnClick()
        {
            base.OnClick();
            controlsEditingClearCommandClass.OnClick();
            // The message is sent after every click, once the clear command's OnClick returns.
            Platform.Instance.SendMsg(new NotifyMsgPackage
            {
                Content = "RefreshTBBGDetail",
                MsgType = "RefreshTBBGDetail"
            });
        }

        public override bool Enabled
        {
            get
            {
                // Uses the same three checks as OpenTraceCmd: an editor exists, it is in an edit
                // session, and a target layer is set.
                if (m_pEditor == null)
                {
                    return false;
                }
                if (m_pEditor.EditState != esriEngineEditState.esriEngineStateEditing)
                {
                    return false;
                }
                if ((m_pEditor as EngineEditorClass).TargetLayer == null)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
