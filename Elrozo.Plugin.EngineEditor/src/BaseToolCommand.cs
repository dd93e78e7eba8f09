/*
 * Acts as an editing tool that hands every ICommand/ITool call from the map control to whatever
 * object a subclass places in CurrentTool, falling back to its own fields when CurrentTool is not
 * a command or tool. It also owns a private engine sketch tool that receives create, click,
 * deactivate, key and mouse-move calls, but only when CurrentTool is not itself a sketch tool, so
 * a sketch tool in CurrentTool is never driven twice. Mouse down, mouse up, double click, context
 * menu and refresh go only to CurrentTool. Deactivate clears CurrentTool, so the properties then
 * report the fallback fields. SnapPoint and DrawSnapPoint share the stored snap point and snap
 * flag between calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Geometry;

namespace Elrozo.Plugin.EngineEditor
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Controls;
    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.SystemUI;
    using KGIS.Framework.Utils;
    using KGIS.Framework.Utils.Enum;

    /// <summary>
    /// 编辑工具基类
    /// </summary>
    public abstract class BaseToolCommand : IToolCommand
    {
        /// <summary>
        /// 编辑环境
        /// </summary>
        private ControlsEditingSketchToolClass editSketchTool = new ControlsEditingSketchToolClass();

        /// <summary>
        /// m_caption through m_toolTip, including m_cursor, are returned by the matching members
        /// below when CurrentTool is not a command or tool; this class itself writes only
        /// m_checked.
        /// </summary>
        protected Bitmap m_bitmap;
        protected string m_caption;
        protected string m_category;
        protected bool m_checked;
        protected Cursor m_cursor = Cursors.Arrow;
        protected bool m_enabled;
        protected string m_helpFile;
        protected int m_helpID;
        protected string m_message;
        protected string m_name;
        protected string m_toolTip;

        /// <summary>
        /// 产品类型
        /// </summary>
        public abstract enumProductType AttachProductType { get; }

        /// <summary>
        /// 被检查要素
        /// </summary>
        public IGeometry CheckGeometry { get; set; }

        /// <summary>
        /// 当前产品
        /// </summary>
        public enumProductType CurrentProduct { get; }

        /// <summary>
        /// IHookHelper
        /// </summary>
        public object hook { get; set; }

        /// <summary>
        /// 当前执行的工具
        /// </summary>
        public Object CurrentTool { get; set; }

        /// <summary>
        /// 设置点状态为正在捕捉控制点
        /// </summary>
        private bool m_isHasSnap = false;

        /// <summary>
        /// 捕捉点
        /// </summary>
        private IPoint m_SnapPoint=null;

        /// <summary>
        /// 鼠标贴图对象
        /// </summary>
        public virtual int Cursor
        {
            get
            {
                if (CurrentTool is ITool)
                {
                    return (CurrentTool as ITool).Cursor;
                }
                // With no ITool in CurrentTool, the cursor comes from m_cursor, which starts as
                // the arrow cursor, passed as its native handle.
                return m_cursor.Handle.ToInt32();
            }
        }

        /// <summary>
        /// 取消激活
        /// </summary>
        /// <returns></returns>
        public virtual bool Deactivate()
        {
            // The owned sketch tool is deactivated only when it is not the current tool; the
            // current tool is deactivated separately below.
            if (!(CurrentTool is ControlsEditingSketchToolClass))
            {
                editSketchTool.Deactivate();
            }
            if (CurrentTool is ITool)
            {
                (CurrentTool as ITool).Deactivate();
            }
            // Clearing CurrentTool makes Checked, Enabled, Caption and the other properties fall
            // back to the m_ fields from now on.
            m_checked = false;
            CurrentTool = null;
            return true;
        }

        /// <summary>
        /// 通栏右键菜单实现函数
        /// </summary>
        /// <param name="x">点击点X</param>
        /// <param name="y">点击点Y</param>
        /// <returns></returns>
        public virtual bool OnContextMenu(int x, int y)
        {
            if (CurrentTool is ITool)
            {
                return (CurrentTool as ITool).OnContextMenu(x, y);
            }
            return false;
        }

        public virtual void OnDblClick()
        {
            if (CurrentTool is ITool)
            {
                // Events are passed on only while the current tool reports itself enabled.
                if ((CurrentTool as ICommand).Enabled)
                    (CurrentTool as ITool).OnDblClick();
            }
        }

        /// <summary>
        /// 键盘按下实现函数
        /// </summary>
        /// <param name="keyCode">按下的KeyCode</param>
        /// <param name="shift"> </param>
        public virtual void OnKeyDown(int keyCode, int shift)
        {
            // The sketch tool sees the key first, and only while it is enabled and is not the
            // current tool; the current tool then gets the same key.
            if (!(CurrentTool is ControlsEditingSketchToolClass) && editSketchTool.Enabled)
            {
                editSketchTool.OnKeyDown(keyCode, shift);
            }
            if (CurrentTool is ITool)
            {
                if ((CurrentTool as ICommand).Enabled)
                    (CurrentTool as ITool).OnKeyDown(keyCode, shift);
            }
        }

        public virtual void OnKeyUp(int keyCode, int shift)
        {
            if (!(CurrentTool is ControlsEditingSketchToolClass) && editSketchTool.Enabled)
            {
                editSketchTool.OnKeyUp(keyCode, shift);
            }
            if (CurrentTool is ITool)
            {
                if ((CurrentTool as ICommand).Enabled)
                    (CurrentTool as ITool).OnKeyUp(keyCode, shift);
            }
        }

        public virtual void OnMouseDown(int button, int shift, int x, int y)
        {
            // Mouse down is not sent to the owned sketch tool, unlike mouse move.
            if (CurrentTool is ITool)
            {
                if ((CurrentTool as ICommand).Enabled)
                    (CurrentTool as ITool).OnMouseDown(button, shift, x, y);
            }
        }

        public virtual void OnMouseMove(int button, int shift, int x, int y)
        {
            if (!(CurrentTool is ControlsEditingSketchToolClass) && editSketchTool.Enabled)
            {
                editSketchTool.OnMouseMove(button, shift, x, y);
            }
            if (CurrentTool is ITool)
            {
                if ((CurrentTool as ICommand).Enabled)
                    (CurrentTool as ITool).OnMouseMove(button, shift, x, y);
            }
        }

        public virtual void OnMouseUp(int button, int shift, int x, int y)
        {
            if (CurrentTool is ITool)
            {
                if ((CurrentTool as ICommand).Enabled)
                    (CurrentTool as ITool).OnMouseUp(button, shift, x, y);
            }
        }

        public virtual void Refresh(int hdc)
        {
            if (CurrentTool is ITool) (CurrentTool as ITool).Refresh(hdc);
        }

        public virtual int Bitmap
        {
            get
            {
                if (CurrentTool is ICommand)
                {
                    return (CurrentTool as ICommand).Bitmap;
                }
                // A value of 0 means no bitmap when there is no command to ask.
                return 0;
            }
        }

        public virtual string Caption
        {
            get
            {
                if (CurrentTool is ICommand)
                {
                    return (CurrentTool as ICommand).Caption;
                }
                return m_caption;
            }
        }

        public virtual string Category
        {
            get
            {
                if (CurrentTool is ICommand)
                {
                    return (CurrentTool as ICommand).Category;
                }
                return m_category;
            }
        }

        public virtual bool Checked
        {
            get
            {
                if (CurrentTool is ICommand)
                {
                    return (CurrentTool as ICommand).Checked;
                }
                // m_checked is set true by OnClick and false by Deactivate.
                return m_checked;
            }
        }

        public virtual bool Enabled
        {
            get
            {
                if (CurrentTool is ICommand)
                {
                    return (CurrentTool as ICommand).Enabled;
                }
                return m_enabled;
            }
        }

        public virtual int HelpContextID
        {
            get
            {
                if (CurrentTool is ICommand)
                {
                    return (CurrentTool as ICommand).HelpContextID;
                }
                return m_helpID;
            }
        }

        public virtual string HelpFile
        {
            get
            {
                if (CurrentTool is ICommand)
                {
                    return (CurrentTool as ICommand).HelpFile;
                }
                return m_helpFile;
            }
        }

        public virtual string Message
        {
            get
            {
                if (CurrentTool is ICommand)
                {
                    return (CurrentTool as ICommand).Message;
                }
                return m_message;
            }
        }

        public virtual string Name
        {
            get
            {
                if (CurrentTool is ICommand)
                {
                    return (CurrentTool as ICommand).Name;
                }
                return m_name;
            }
        }

        public virtual void OnClick()
        {
            // The order is sketch tool first, then the current command, then this tool is marked
            // checked.
            if (!(CurrentTool is ControlsEditingSketchToolClass))
            {
                editSketchTool.OnClick();
            }
            if (CurrentTool is ICommand) ((CurrentTool as ICommand)).OnClick();
            m_checked = true;
        }

        public virtual void OnCreate(object hook)
        {
            // The hook is given to the owned sketch tool as well, unless the current tool is
            // itself a sketch tool.
            if (!(CurrentTool is ControlsEditingSketchToolClass))
            {
                editSketchTool.OnCreate(hook);
            }
            if (CurrentTool is ICommand) ((CurrentTool as ICommand)).OnCreate(hook);
        }

        public virtual string Tooltip
        {
            get
            {
                if (CurrentTool is ICommand)
                {
                    return (CurrentTool as ICommand).Tooltip;
                }
                return m_toolTip;
            }
        }

        /// <summary>
        /// 画捕捉点
        /// </summary>
        /// <param name="activeView"></param>
        /// <param name="inPoint"></param>
        /// <param name="m_editEnvironment"></param>
        public void SnapPoint(IActiveView activeView, IPoint inPoint, IEngineSnapEnvironment m_editEnvironment)
        {
            // The snap point kept from the previous call is drawn again before the new point is
            // tested.
            if (m_isHasSnap && m_SnapPoint != null)
            {
                DrawSnapPoint(activeView, m_SnapPoint);
            }
            // The edit environment decides whether any snap agent snapped the input point; the
            // result is kept for the next call.
            m_isHasSnap = m_editEnvironment.SnapPoint(inPoint);
            if (m_isHasSnap)
            {
                // The same point object is stored, not a copy, and is drawn at once.
                m_SnapPoint = inPoint;
                DrawSnapPoint(activeView, m_SnapPoint);
            }
        }

        private void DrawSnapPoint(IActiveView activeView, IPoint point)
        {
            IScreenDisplay display = activeView.ScreenDisplay;
            // Drawing with no screen cache goes straight to the window, so the marker is not kept
            // in any cache and disappears on the next redraw.
            display.StartDrawing(display.hDC, (short)esriScreenCache.esriNoScreenCache);
            // The symbol comes from the engine editor's edit properties, so the marker looks like
            // the editor's own snap symbol.
            IEngineEditProperties pEnginEditPro = new EngineEditorClass();
            display.SetSymbol(pEnginEditPro.SnapSymbol as ISymbol);
            display.DrawPoint(point);
            display.FinishDrawing();
            display = null;
        }
    }
}
