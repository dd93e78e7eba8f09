// Stand-in for ArcGIS Engine (ESRI.ArcGIS.SystemUI), written for this project: the command and
// tool interfaces and the command styles.
namespace ESRI.ArcGIS.SystemUI
{
    public enum esriCommandStyles
    {
        esriCommandStyleTextOnly = 0,
        esriCommandStyleIconOnly = 1,
        esriCommandStyleIconAndText = 2,
        esriCommandStyleMenuBar = 4
    }

    public interface ICommand
    {
        int Bitmap { get; }
        string Caption { get; }
        string Category { get; }
        bool Checked { get; }
        bool Enabled { get; }
        int HelpContextID { get; }
        string HelpFile { get; }
        string Message { get; }
        string Name { get; }
        string Tooltip { get; }
        void OnClick();
        void OnCreate(object Hook);
    }

    public interface ITool
    {
        int Cursor { get; }
        bool Deactivate();
        bool OnContextMenu(int x, int y);
        void OnDblClick();
        void OnKeyDown(int keyCode, int shift);
        void OnKeyUp(int keyCode, int shift);
        void OnMouseDown(int button, int shift, int x, int y);
        void OnMouseMove(int button, int shift, int x, int y);
        void OnMouseUp(int button, int shift, int x, int y);
        void Refresh(int hdc);
    }

    public interface ICommandSubType
    {
        int GetCount();
        void SetSubType(int SubType);
    }
}
