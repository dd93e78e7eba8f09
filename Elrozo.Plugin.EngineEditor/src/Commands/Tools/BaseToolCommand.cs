/*
 * Abstract tool that forwards ArcObjects tool and command calls to whatever object is in
 * CurrentTool, and falls back to its own protected fields when CurrentTool is not a command. It
 * also keeps a private editing sketch tool that receives create, click, deactivate, key and
 * mouse-move calls whenever CurrentTool is not itself of that sketch class; key and mouse-move
 * calls also require that sketch tool to be enabled. Mouse down and up, double-click, context menu
 * and refresh go only to CurrentTool. Deactivate clears CurrentTool, so it has to be set again
 * before the tool can forward calls. SnapPoint draws snapping feedback on the active view.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using KGIS.Framework.Commands;
using KGIS.Framework.Utils.Enum;
using KGIS.Framework.Utils.Interface;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    public abstract class BaseToolCommand: IToolCommand
    {
        /// <summary>
        /// Fallback values returned by the ICommand properties when CurrentTool is not an ICommand.
        /// </summary>
        protected System.Drawing.Bitmap m_bitmap;
        protected string m_caption;
        protected string m_category;
        protected bool m_checked;
        protected bool m_enabled;
        protected string m_helpFile;
        protected int m_helpID;
        protected string m_message;
        protected string m_name;
        protected string m_toolTip;

        /// <summary>
        /// The sketch tool this class owns, which runs beside CurrentTool unless CurrentTool is
        /// itself a sketch tool of this class.
        /// </summary>
        private ControlsEditingSketchToolClass editSketchTool = new ControlsEditingSketchToolClass();
       
        /// <summary>
        /// 默认为箭头形状的游标,也可以设置为自己所需要的形状
        /// </summary>
        protected Cursor m_cursor = Cursors.Arrow;

        protected BaseToolCommand()
        {
        }


        /// <summary>
        /// Point of the last successful snap; SnapPoint draws it again at the start of its next
        /// call.
        /// </summary>
        private IPoint m_SnapPoint = null;


        /// <summary>
        /// Result of the last snap test; while it is false, the stored point is not redrawn.
        /// </summary>
        private bool m_isHasSnap = false;
        #region IToolControl 成员

        /// <summary>
        /// 工具所属的产品类型
        /// </summary>
        public abstract enumProductType AttachProductType
        {
            get;
        }

        public IGeometry CheckGeometry { get; set; }

        public enumProductType CurrentProduct { get; }

        public object hook { get; set; }

        /// <summary>
        /// Typed as object and checked with is, so it can hold an ITool, an ICommand or neither.
        /// </summary>
        public object CurrentTool{get;set;}
         

        /// <summary>
        /// 工具使用的光标
        /// </summary>
        public virtual int Cursor
        {
            get 
            { 
                // Uses the delegate's cursor if it is a tool, otherwise the handle of m_cursor.
                return CurrentTool is ITool ? (CurrentTool as ITool).Cursor: m_cursor.Handle.ToInt32(); 
            }
        }

        /// <summary>
        /// 该方法定义当工具被去激活时执行的代码，当点击另一个生成令牌发生时，某个其他工具变成激活时，或者当该工具的
        /// 父菜单被点击时会发生该事件
        /// </summary>
        /// <returns></returns>
        public virtual bool Deactivate()
        {
            // The owned sketch tool is deactivated only when it was running beside CurrentTool.
            if (!(CurrentTool is ControlsEditingSketchToolClass))
            {
                editSketchTool.Deactivate();
            }
            if (CurrentTool is ITool)
            {
                (CurrentTool as ITool).Deactivate();
            }
            m_checked = false;
            // Once CurrentTool is null, every ICommand property falls back to the fields, and
            // Checked reads false.
            CurrentTool = null;
            return true;
        }

        /// <summary>
        /// 该方法定义了上下文菜单将要弹出时执行的代码
        /// </summary>
        /// <param name="x">屏幕X坐标</param>
        /// <param name="y">屏幕Y坐标</param>
        /// <returns></returns>
        public virtual bool OnContextMenu(int x, int y)
        {
            // Returns false when there is no tool to show a menu.
            return CurrentTool is ITool ? (CurrentTool as ITool).OnContextMenu(x, y) : false;
        }

        /// <summary>
        /// 该方法定义当鼠标双击时执行的代码
        /// </summary>
        public virtual void OnDblClick()
        { 
            if (CurrentTool is ITool)
            {
                // Double-clicks are forwarded only while the delegate reports Enabled.
                if ((CurrentTool as ICommand).Enabled) (CurrentTool as ITool).OnDblClick();
            }
        }

        /// <summary>
        /// 该方法定义当键盘上某个键被按下时执行的代码
        /// </summary>
        /// <param name="keyCode">按下的键盘按键判断</param>
        /// <param name="shift"></param>
        public virtual void OnKeyDown(int keyCode, int shift)
        {
            // Both the owned sketch tool and CurrentTool can receive the same key press, in that
            // order.
            if (!(CurrentTool is ControlsEditingSketchToolClass) && editSketchTool.Enabled)
            {
                editSketchTool.OnKeyDown(keyCode, shift);
            }
            if (CurrentTool is ITool)
            {
                if ((CurrentTool as ICommand).Enabled) (CurrentTool as ITool).OnKeyDown(keyCode, shift);
            }
        }

        /// <summary>
        /// 该方法定义当键盘的某个键松开时执行的代码
        /// </summary>
        /// <param name="keyCode">当前松开的键盘按键判断</param>
        /// <param name="shift"></param>
        public virtual void OnKeyUp(int keyCode, int shift)
        {
            if (!(CurrentTool is ControlsEditingSketchToolClass) && editSketchTool.Enabled)
            {
                editSketchTool.OnKeyUp(keyCode, shift);
            }
            if (CurrentTool is ITool)
            {
                if ((CurrentTool as ICommand).Enabled) (CurrentTool as ITool).OnKeyUp(keyCode, shift);
            }
        }

        /// <summary>
        /// 该方法定义当鼠标按下时执行的代码
        /// </summary>
        /// <param name="button">描述了被点下的按键</param>
        /// <param name="shift">描述了点击按键时shift,ctrl和alt三个键的状态</param>
        /// <param name="x">鼠标位置的屏幕X坐标</param>
        /// <param name="y">鼠标位置的屏幕Y坐标</param>
        public virtual void OnMouseDown(int button, int shift, int x, int y)
        {
            // Mouse down goes only to CurrentTool, not to the owned sketch tool.
            if (CurrentTool is ITool)
            {
                if ((CurrentTool as ICommand).Enabled) (CurrentTool as ITool).OnMouseDown(button, shift, x, y);
            }
        }

        public virtual void OnMouseMove(int button, int shift, int x, int y)
        {
            // Movement reaches the owned sketch tool first, then CurrentTool if it is enabled.
            if(!(CurrentTool is ControlsEditingSketchToolClass) && editSketchTool.Enabled)
            {
                editSketchTool.OnMouseMove(button, shift, x, y);
            }
            if (CurrentTool is ITool)
            {
                if ((CurrentTool as ICommand).Enabled) (CurrentTool as ITool).OnMouseMove(button, shift, x, y);
            }
        }

        /// <summary>
        /// 该方法定义当鼠标按键弹起时执行的代码
        /// </summary>
        /// <param name="button">描述了被点下的按键</param>
        /// <param name="shift">描述了按下五按键时shift，ctrl和alt三个键的状态</param>
        /// <param name="x">鼠标位置的屏幕X坐标</param>
        /// <param name="y">鼠标位置的屏幕Y坐标</param>
        public virtual void OnMouseUp(int button, int shift, int x, int y)
        {

            if (CurrentTool is ITool)
            { 
                if ((CurrentTool as ICommand).Enabled) (CurrentTool as ITool).OnMouseUp(button, shift, x, y);
            }
        }

        /// <summary>
        /// 当该工具处于活动状态时该方法才被触发
        /// </summary>
        /// <param name="hdc">图形设备上下文</param>
        public virtual void Refresh(int hdc)
        {
            // Refresh is forwarded without checking Enabled.
            if (CurrentTool is ITool) (CurrentTool as ITool).Refresh(hdc);
        }

        #endregion


        #region ICommand 成员


        /// <summary>
        /// 获取标准工具栏中的Bitmap图片
        /// </summary>
        public virtual int Bitmap
        {
            get { return CurrentTool is ICommand ? (CurrentTool as ICommand).Bitmap : 0; }
        }


        /// <summary>
        /// 菜单项文字或者内置工具提示文字到工具条
        /// </summary>
        public virtual string Caption
        {
            get { return CurrentTool is ICommand ? (CurrentTool as ICommand).Caption : m_caption; }
        }


        /// <summary>
        /// 获取该命令的目录名称
        /// </summary>
        public virtual string Category
        {
            get { return CurrentTool is ICommand ? (CurrentTool as ICommand).Category : m_category; }
        }


        /// <summary>
        /// 该命令处于工具条或菜单项的检查状态
        /// </summary>
        public virtual bool Checked
        {
            // Without a command delegate, this reflects m_checked, which OnClick sets true and
            // Deactivate sets false.
            get { return CurrentTool is ICommand ? (CurrentTool as ICommand).Checked : m_checked; }
        }

        /// <summary>
        /// True:Enabled图像被设置，False:Disabled图像被设置
        /// </summary>
        public virtual bool Enabled
        {
            get { return CurrentTool is ICommand ? (CurrentTool as ICommand).Enabled : m_enabled; }
        }

        /// <summary>
        /// 在ArcGIS帮助库中指定帮助所使用的内容ID
        /// </summary>
        public virtual int HelpContextID
        {
            get { return CurrentTool is ICommand ? (CurrentTool as ICommand).HelpContextID : m_helpID; }
        }

        /// <summary>
        /// 用于指定该命令的帮助文件完整地址
        /// </summary>
        public virtual string HelpFile
        {
            get { return CurrentTool is ICommand ? (CurrentTool as ICommand).HelpFile : m_helpFile; }
        }

        /// <summary>
        /// 命令的长形式描述
        /// </summary>
        public virtual string Message
        {
            get { return CurrentTool is ICommand ? (CurrentTool as ICommand).Message : m_message; }
        }

        /// <summary>
        ///命令的名称,将会被存储到ArcGIS自动化登记表里
        /// </summary>
        public virtual string Name
        {
            get { return CurrentTool is ICommand ? (CurrentTool as ICommand).Name : m_name; }
        }

        /// <summary>
        /// 该工具被单击时执行的代码
        /// </summary>
        public virtual void OnClick()
        {
            // Order on click: the owned sketch tool first, then CurrentTool, then the checked
            // flag.
            if (!(CurrentTool is ControlsEditingSketchToolClass))
            {
                editSketchTool.OnClick();
            }
            if (CurrentTool is ICommand) (CurrentTool as ICommand).OnClick();
            m_checked = true;
        }

        /// <summary>
        /// 该工具加载时执行的代码
        /// </summary>
        /// <param name="hook">hook指向指定的实时的ArcMap参数</param>
        public virtual void OnCreate(object hook)
        {
            // CurrentTool receives the hook only if it is assigned before OnCreate runs.
            if (!(CurrentTool is ControlsEditingSketchToolClass))
            {
                editSketchTool.OnCreate(hook);
            }
            if (CurrentTool is ICommand) (CurrentTool as ICommand).OnCreate(hook);
        }

        /// <summary>
        /// 工具提示文字
        /// </summary>
        public virtual string Tooltip
        {
            get { return CurrentTool is ICommand ? (CurrentTool as ICommand).Tooltip : m_toolTip; }
        }

        #endregion

        /// <summary>
        /// The environment's SnapPoint moves inPoint to the snapped location and returns whether it
        /// snapped. The same point object is stored, so later changes the caller makes to inPoint
        /// also change m_SnapPoint.
        /// </summary>
        public void SnapPoint(IActiveView activeView, IPoint inPoint, IEngineSnapEnvironment m_editEnvironment)
        {
            // The previous snap point is drawn again before the new test.
            if (m_isHasSnap && null != m_SnapPoint)
            {
                this.DrawSnapPoint(activeView, this.m_SnapPoint);
            }

            // On a miss, the old point stays stored but the flag is false, so the next call does
            // not draw it.
            m_isHasSnap = m_editEnvironment.SnapPoint(inPoint);

            if (m_isHasSnap)
            {
                m_SnapPoint = inPoint;
                DrawSnapPoint(activeView, this.m_SnapPoint);
            }

        }

        /// <summary>
        /// Draws straight to the screen with no cache; StartDrawing and FinishDrawing must bracket
        /// the DrawPoint call.
        /// </summary>
        private void DrawSnapPoint(IActiveView activeView, IPoint point)
        {
            IScreenDisplay screenDisplay = activeView.ScreenDisplay;
            screenDisplay.StartDrawing(screenDisplay.hDC, (System.Int16)esriScreenCache.esriNoScreenCache);
            // The snap symbol is read from the engine editor's edit properties.
            IEngineEditProperties enginEditor = new EngineEditorClass();
            screenDisplay.SetSymbol(enginEditor.SnapSymbol as ISymbol);
            screenDisplay.DrawPoint(point);
            screenDisplay.FinishDrawing();
            screenDisplay = null;
        }
    }
}
