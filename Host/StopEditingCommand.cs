using System.Windows.Forms;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Controls;
using KGIS.Framework.Utils.Helper;

namespace Elrozo.Host
{
    /// <summary>
    /// 结束编辑, the platform's command on the editing toolbar (enabled while an edit session
    /// runs): asks whether to save the edits. Yes stops the session saving them, No stops it
    /// discarding them, Cancel keeps editing.
    /// </summary>
    public class StopEditingCommand : BaseCommand
    {
        private readonly IEngineEditor editor = new EngineEditorClass();

        public StopEditingCommand()
        {
            m_caption = "结束编辑";
        }

        public override bool Enabled => editor.EditState == esriEngineEditState.esriEngineStateEditing;

        public override void OnCreate(object hook)
        {
        }

        public override void OnClick()
        {
            DialogResult answer = MessageHelper.ShowYesNoCancelAndTips("是否保存编辑内容？");
            if (answer != DialogResult.Cancel)
                editor.StopEditing(answer == DialogResult.Yes);
        }
    }
}
