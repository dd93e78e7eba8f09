// Stand-in for the host platform (KGIS.Framework.EngineEditor), written for this project: the
// editing settings shared by the sketch tools (tracing on or off) and the handler they call when
// a sketch ends.
namespace KGIS.Framework.EngineEditor
{
    public class EditorSettingClass
    {
        public static EditorSettingClass Instance { get; } = new EditorSettingClass();

        public bool IsTraceing { get; set; }

        public DrawEndHandler OnDrawEnd { get; set; }
    }
}
