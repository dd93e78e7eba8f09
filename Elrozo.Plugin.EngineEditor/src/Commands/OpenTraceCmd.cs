/*
 * Toggles tracing during edit sessions. The checked state lives in the IsTraceing flag of the
 * EditorSettingClass singleton rather than in the command, so every reader of that flag sees the
 * change. The command is enabled only when an editor is editing and has a target layer set.
 */
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using KGIS.Framework.EngineEditor;

namespace Elrozo.Plugin.EngineEditor.Commands
{
    public class OpenTraceCmd : ESRI.ArcGIS.ADF.BaseClasses.BaseCommand
    {
        IEngineEditor m_pEditor;

        /// <summary>
        /// Until OnCreate runs, m_pEditor is null and Enabled returns false.
        /// </summary>
        public override void OnCreate(object hook)
        {
            m_pEditor = new EngineEditorClass();
        }

        /// <summary>
        /// 判断是否被选中
        /// </summary>
        public override bool Checked
        {
            get
            {
                return EditorSettingClass.Instance.IsTraceing;
            }
        }
        /// <summary>
        /// 单击事件
        /// </summary>
        public override void OnClick()
        {
            // Reads the shared flag through Checked and writes back its negation.
            EditorSettingClass.Instance.IsTraceing = !this.Checked;
            base.OnClick();
        }

        public override bool Enabled
        {
            get
            {
                if (m_pEditor == null)
                {
                    return false;
                } 
                if (m_pEditor.EditState != ESRI.ArcGIS.Controls.esriEngineEditState.esriEngineStateEditing)
                {
                    return false;
                } 
                // TargetLayer is read from the concrete EngineEditorClass, so the editor is cast
                // to it.
                if ((m_pEditor as EngineEditorClass).TargetLayer == null)
                {
                    return false;
                } 
                return true;
            }
        }
    }
}
