// Stand-in for ArcGIS Engine (ESRI.ArcGIS.ADF.BaseClasses), written for this project: the command
// and tool base classes; their members report the protected fields subclasses set.
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    public abstract class BaseCommand : ICommand
    {
        protected Bitmap m_bitmap;
        protected string m_caption;
        protected string m_category;
        protected bool m_checked;
        protected bool m_enabled = true;
        protected string m_helpFile;
        protected int m_helpID;
        protected string m_message;
        protected string m_name;
        protected string m_toolTip;

        public virtual int Bitmap => m_bitmap == null ? 0 : m_bitmap.GetHbitmap().ToInt32();
        public virtual string Caption => m_caption;
        public virtual string Category => m_category;
        public virtual bool Checked => m_checked;
        public virtual bool Enabled => m_enabled;
        public virtual int HelpContextID => m_helpID;
        public virtual string HelpFile => m_helpFile;
        public virtual string Message => m_message;
        public virtual string Name => m_name;
        public virtual string Tooltip => m_toolTip;

        public virtual void OnClick()
        {
        }

        public abstract void OnCreate(object hook);
    }

    public abstract class BaseTool : BaseCommand, ITool
    {
        protected Cursor m_cursor;
        protected bool m_deactivate = true;

        public virtual int Cursor => m_cursor == null ? 0 : m_cursor.Handle.ToInt32();
        public virtual bool Deactivate() => m_deactivate;
        public virtual bool OnContextMenu(int x, int y) => false;

        public virtual void OnDblClick()
        {
        }

        public virtual void OnKeyDown(int keyCode, int shift)
        {
        }

        public virtual void OnKeyUp(int keyCode, int shift)
        {
        }

        public virtual void OnMouseDown(int button, int shift, int x, int y)
        {
        }

        public virtual void OnMouseMove(int button, int shift, int x, int y)
        {
        }

        public virtual void OnMouseUp(int button, int shift, int x, int y)
        {
        }

        public virtual void Refresh(int hdc)
        {
        }
    }
}
