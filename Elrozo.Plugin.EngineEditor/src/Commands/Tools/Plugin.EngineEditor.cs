/*
 * Edit commands for a map control. The sketch commands do their work by forwarding key presses and
 * a double-click to the map control's current tool, so the tool ends or trims its own sketch. They
 * are enabled only while an outside caller sets IsDrawing. The vertex commands extend the Engine
 * vertex delete and insert commands and coordinate through the platform message bus. A click sends
 * "EditVertexCommand" carrying the command itself, and a "ResultEditVertexCommand" reply decides,
 * by the reply's content type, which command is active and checked.
 */
using System;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Platform;
using KGIS.Framework.Commands;
using KGIS.Framework.AE;
using KGIS.Framework.Maps;
using Elrozo.Plugin.EngineEditor;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using KGIS.Framework.Utils;
using KGIS.Framework.Utils.Interface;
using DevExpress.Xpf.Grid;
using System.Windows.Controls;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    /// <summary>
    /// 控制模块下的删除草图
    /// </summary>
    public class ControlsEditingSketchDeleteCommandChinese2 : BaseCommand
    {   //hook helper
        /// <summary>
        /// Set only on the first OnCreate call; later calls keep the first hook.
        /// </summary>
        private IHookHelper m_hookHelper = null;

        /// <summary>
        /// Never changed inside this class; the owner sets IsDrawing to open or close the command
        /// while a sketch is in progress.
        /// </summary>
        bool isDrawing = false;
        public bool IsDrawing
        {
            get
            {
                return isDrawing;
            }
            set
            {
                isDrawing = value;
            }
        }
        public override void OnCreate(object hook)
        {

            if (this.m_hookHelper == null)
            {
                this.m_hookHelper = new HookHelperClass();

                //Set the hook helper
                this.m_hookHelper.Hook = hook;
            }

        }

        /// <summary>
        /// Requires the hook to be an IMapControl4 with a current tool. Sending Backspace lets that
        /// tool apply its own delete-sketch handling instead of this command editing geometry
        /// directly.
        /// </summary>
        public override void OnClick()
        {
            IMapControl4 pMapControl = m_hookHelper.Hook as IMapControl4;
            pMapControl.CurrentTool.OnKeyDown((int)Keys.Back, 0);
        }
        public override string Caption
        {
            get { return "删除草图"; }
        }

        /// <summary>
        /// Mirrors IsDrawing exactly, so the button's state follows whatever the drawing code last
        /// assigned.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (IsDrawing)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

    }

    /// <summary>
    /// 控制模块下的结束草图
    /// </summary>
    public class ControlsEditingSketchFinishCommandChinese2 : BaseCommand
    {
        public delegate void OnDoubleClickEventHandle();

        //hook helper
        private IHookHelper m_hookHelper = null;

        bool isDrawing = false;
        public bool IsDrawing
        {
            get
            {
                return isDrawing;
            }
            set
            {
                isDrawing = value;
            }
        }
        public override void OnCreate(object hook)
        {

            if (this.m_hookHelper == null)
            {
                this.m_hookHelper = new HookHelperClass();

                //Set the hook helper
                this.m_hookHelper.Hook = hook;
            }

        }
        /// <summary>
        /// Enter is sent first and a double-click second, so a tool that finishes on either event
        /// still ends the sketch.
        /// </summary>
        public override void OnClick()
        {
            IMapControl4 pMapControl = m_hookHelper.Hook as IMapControl4;
            pMapControl.CurrentTool.OnKeyDown((int)Keys.Enter, 0);
            pMapControl.CurrentTool.OnDblClick();
        }
        public override string Caption
        {
            get { return "结束草图"; }
        }

        /// <summary>
        /// Reads the backing field directly, which gives the same result as reading IsDrawing.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (isDrawing)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// 控制模块下的结束草图
    /// </summary>
    public class ControlsEditingSketchFinishCommandChinese3 : BaseCommand
    {
        public delegate void OnDoubleClickEventHandle();

        //hook helper
        private IHookHelper m_hookHelper = null;

        bool isDrawing = false;
        public bool IsDrawing
        {
            get
            {
                return isDrawing;
            }
            set
            {
                isDrawing = value;
            }
        }
        public override void OnCreate(object hook)
        {

            if (this.m_hookHelper == null)
            {
                this.m_hookHelper = new HookHelperClass();

                //Set the hook helper
                this.m_hookHelper.Hook = hook;
            }

        }
        /// <summary>
        /// 草图下的结束草图
        /// </summary>
        public override void OnClick()
        {
            // Requires the hook to be an IMapControl4 with an active current tool, as in the other
            // sketch commands.
            IMapControl4 pMapControl = m_hookHelper.Hook as IMapControl4;
            //双击命令执行结束草图>>增加命令执行次数，以使文字退出编辑状态
            for (int i = 0; i < 2; i++)
            {
                pMapControl.CurrentTool.OnKeyDown((int)Keys.Enter, 0);
            }

        }
        public override string Caption
        {
            get { return "结束草图"; }
        }

        public override bool Enabled
        {
            get
            {
                if (isDrawing)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Keeps the Engine vertex-delete behaviour but only runs it once the message exchange has made
    /// this command active.
    /// </summary>
    public class CustomVertexDeleteCommandChinese : ControlsEditingVertexDeleteCommandClass
    {
        protected string m_caption;
        IEngineEditor m_engineEditor;
        /// <summary>
        /// Set only by the ResultEditVertexCommand handler. It stays false until a reply whose
        /// content is a CustomVertexDeleteCommandChinese arrives.
        /// </summary>
        bool isActive = false;
        /// <summary>
        /// Copies isActive on every reply, so Checked shows which vertex command currently owns
        /// vertex editing.
        /// </summary>
        protected bool IsChecked = false;

        public CustomVertexDeleteCommandChinese()
        {
            m_caption = "删除折点";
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
                return base.Category;
            }
        }

        public override bool Checked
        {
            get
            {
                return IsChecked;
            }
        }

        /// <summary>
        /// Enabled only while the editor's current task has the unique name
        /// "ControlToolsEditing_ModifyFeatureTask". A null editor, meaning OnCreate has not run, or
        /// a null task both give false.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (m_engineEditor == null)
                    return false;
                if (m_engineEditor.CurrentTask != null && m_engineEditor.CurrentTask.UniqueName == "ControlToolsEditing_ModifyFeatureTask")
                {
                    return true;
                }
                else
                {
                    return false;
                }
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
                return base.Message;
            }
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
        }

        public override string Tooltip
        {
            get
            {
                return base.Tooltip;
            }
        }

        /// <summary>
        /// The base command is created first so base.OnClick works later. The editor object is used
        /// only to read CurrentTask in Enabled.
        /// </summary>
        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
            if (m_engineEditor == null)
            {
                m_engineEditor = new EngineEditorClass();
            }
            // Each OnCreate call adds another subscription, so the handler runs once per call for
            // every platform message.
            Platform.Instance.NotifyMsgEven2 += new Platform.NotifyMsgEvenHandle(NotifyMsg_NotifyMsgEven);
        }
        /// <summary>
        /// Other message types are ignored. The test is on the content's type, not identity, so any
        /// instance of this class in the reply activates this instance.
        /// </summary>
        private void NotifyMsg_NotifyMsgEven(KGIS.Framework.Utils.Interface.NotifyMsgPackage obj)
        {
            if (obj.MsgType == "ResultEditVertexCommand")
            {
                isActive = obj.Content is CustomVertexDeleteCommandChinese;
                IsChecked = isActive;
            }
        }
        /// <summary>
        /// isActive is read before the message is sent. On the first click it is false, so only the
        /// message goes out. If the reply names this command type, a later click also runs the base
        /// vertex delete.
        /// </summary>
        public override void OnClick()
        {
            if (isActive)
            {
                base.OnClick();
            }
            // Any command listening for "EditVertexCommand" gets this instance and can answer with
            // ResultEditVertexCommand to choose the active vertex tool.
            Platform.Instance.SendMsg(new NotifyMsgPackage
            {
                MsgType = "EditVertexCommand",
                Content = this// this代表当前CCommand对应工具
            });
        }

       
    }

    /// <summary>
    /// 插入折点
    /// </summary>
    public class CustomVertexInsertCommandChinese : ControlsEditingVertexInsertCommandClass
    {
        protected string m_caption;
        IEngineEditor m_engineEditor;
        /// <summary>
        /// Becomes true only when a ResultEditVertexCommand reply carries a
        /// CustomVertexInsertCommandChinese. A reply naming the delete command sets it false, so at
        /// most one of the two commands is checked per reply.
        /// </summary>
        bool isActive = false;
        protected bool IsChecked = false;
       
        public CustomVertexInsertCommandChinese()
        {
            m_caption = "插入折点";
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
                return base.Category;
            }
        }

        public override bool Checked
        {
            get
            {
                return IsChecked;
            }
        }

        /// <summary>
        /// Returns false in every case, unlike the delete command, which checks the editor task.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return false;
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
                return base.Message;
            }
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
        }

        public override string Tooltip
        {
            get
            {
                return base.Tooltip;
            }
        }

        /// <summary>
        /// Mirrors the delete command: the base is created, the editor is created once, and a
        /// message subscription is added on each call.
        /// </summary>
        public override void OnCreate(object hook)
        {
            base.OnCreate(hook);
            if (m_engineEditor == null)
            {
                m_engineEditor = new EngineEditorClass();
            }
            Platform.Instance.NotifyMsgEven2 += new Platform.NotifyMsgEvenHandle(NotifyMsg_NotifyMsgEven);
        }

        private void NotifyMsg_NotifyMsgEven(KGIS.Framework.Utils.Interface.NotifyMsgPackage obj)
        {
            if (obj.MsgType == "ResultEditVertexCommand")
            {
                isActive = obj.Content is CustomVertexInsertCommandChinese;
                //插入与删除修改编辑状态
                IsChecked = isActive;
            }
        }
        /// <summary>
        /// Same click sequence as the delete command. A click acts through the base only if an
        /// earlier reply made this command active, and it always announces itself with
        /// "EditVertexCommand".
        /// </summary>
        public override void OnClick()
        {
            try
            {
                if (isActive)
                {
                    base.OnClick();
                }
                Platform.Instance.SendMsg(new NotifyMsgPackage
                {
                    MsgType = "EditVertexCommand",
                    Content = this// this代表当前CCommand对应工具
                });
            }
            catch (Exception ex)
            {
    
                // Any exception from the base click or from sending the message is logged at debug
                // level and not rethrown, so a failed insert leaves the application running.
                LogAPI.Debug("插入节点：" + ex);
            }
        }
    }
}
