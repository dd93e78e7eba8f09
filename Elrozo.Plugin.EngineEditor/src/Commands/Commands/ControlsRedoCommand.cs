/*
 * Redo command for the ArcGIS Engine edit session, built on ControlsRedoCommandClass but reporting
 * its own caption, name, category, tooltip and message. Enabled asks the edit workspace whether a
 * redo is on its stack. OnClick redoes one operation, clears any map selection, redraws the view
 * and broadcasts a refresh notice. The hook helper made in OnCreate gives OnClick the map control.
 */
using System;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Geodatabase;
using KGIS.Framework.Utils.Interface;
using KGIS.Framework.Platform;
using KGIS.Framework.Utils;

namespace Elrozo.Plugin.EngineEditor.Commands.Commands
{
    /// <summary>
    /// 恢复上次撤销操作
    /// </summary>
    public class ControlsRedoCommand : ControlsRedoCommandClass
    {
        /// <summary>
        /// Also used as the caption and the tooltip.
        /// </summary>
        private string m_strMsg;
        /// <summary>
        /// Nothing in the class assigns it, so Checked reports false.
        /// </summary>
        private bool m_checked;
        private IHookHelper m_Hook;
        private string m_caption = "";
        private string m_category = "";
        private string m_name = "";
        private string m_tooltip = "";
        public ControlsRedoCommand()
            : base()
        {
            m_strMsg = "恢复操作";
            m_name = "ControlsRedoCommand";
            m_caption = m_strMsg;
            m_tooltip = m_strMsg;
            m_category = "ControlsRedoCommand";
        }

        public override int Bitmap
        {
            get
            {
                return base.Bitmap;
            }
        }

        public override string Caption
        {
            get
            {
                return m_caption;
            }
        }

        public override string Category
        {
            get
            {
                return m_category;
            }
        }

        public override bool Checked
        {
            get
            {
                return m_checked;
            }
        }

        /// <summary>
        /// False when no edit workspace is set; otherwise HasRedos fills the flag through its ref
        /// argument.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                IEngineEditor pEditor = new EngineEditorClass();
                var workspace = pEditor.EditWorkspace;
                if (workspace == null)
                    return false;
                IWorkspaceEdit ws = workspace as IWorkspaceEdit;
                bool hasRedo = false;
                ws.HasRedos(ref hasRedo);
                return hasRedo;
            }
        }

        public override int HelpContextID
        {
            get
            {
                return base.HelpContextID;
            }
        }

        public override string HelpFile
        {
            get
            {
                return base.HelpFile;
            }
        }

        public override string Message
        {
            get
            {
                return this.m_strMsg;
            }
        }

        public override string Name
        {
            get
            {
                return this.m_name;
            }
        }

        public override void OnClick()
        {
            IEngineEditor pEditor = new EngineEditorClass();
            if (pEditor.EditState != esriEngineEditState.esriEngineStateEditing)
                return;
            // Undo and redo are switched on before the stack is read.
            pEditor.EnableUndoRedo(true);
            IWorkspace workspace = pEditor.EditWorkspace;
            IWorkspaceEdit ws = workspace as IWorkspaceEdit;
            bool hasRedo = false;
            ws.HasRedos(ref hasRedo);
            if (hasRedo)
            {
                // Redoes exactly one edit operation.
                ws.RedoEditOperation();
                // The cast gives null when the host is not a map control, and then the selection
                // and redraw steps are skipped.
                var mapControl = m_Hook.Hook as IMapControlDefault;

                if (mapControl != null)
                {
                    // The selection is cleared only when something is selected, and the view is
                    // then redrawn to show the redone edit.
                    if (mapControl.Map.SelectionCount > 0)
                    {
                        mapControl.Map.ClearSelection();
                    }
                    mapControl.ActiveView.Refresh();
                }
            }
            // The refresh message is sent even when there was nothing to redo.
            KGIS.Framework.Platform.Platform.Instance.SendMsg(new NotifyMsgPackage { Content = "RefreshTBBGDetail", MsgType = "RefreshTBBGDetail" });
        }

        /// <summary>
        /// The helper is made on the first call only, and base.OnCreate is given the same hook. Any
        /// exception is logged and not rethrown.
        /// </summary>
        public override void OnCreate(object hook)
        {
            try
            {
                if (m_Hook == null)
                {
                    m_Hook = new HookHelperClass();
                    m_Hook.Hook = hook;
                }
                base.OnCreate(hook);
            }
            catch (Exception ex)
            {
                LogAPI.Debug("初始化 撤销上次操作 时异常，异常信息如下：");
                LogAPI.Debug(ex);
                LogAPI.Debug("初始化 撤销上次操作 时异常信息结束");
            }
        }

        public override string Tooltip
        {
            get
            {
                return m_tooltip;
            }
        }
    }
}
