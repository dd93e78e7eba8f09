/*
 * Each class subclasses an ArcGIS Engine controls command or tool and overrides only Caption. A
 * menu built from these classes therefore shows Chinese text, while everything else comes from the
 * base class.
 */
using ESRI.ArcGIS.Controls;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    // The built-in commands of the edit tool's two context menus, with Chinese captions.
    public class ControlsEditingVertexInsertCommandChinese : ControlsEditingVertexInsertCommandClass { public override string Caption => "插入折点"; }

    public class ControlsEditingVertexDeleteCommandChinese : ControlsEditingVertexDeleteCommandClass { public override string Caption => "删除折点"; }

    public class ControlsEditingVertexMoveCommandChinese : ControlsEditingVertexMoveCommandClass { public override string Caption => "移动折点"; }

    public class ControlsEditingVertexMoveToCommandChinese : ControlsEditingVertexMoveToCommandClass { public override string Caption => "移动折点至"; }

    /// <summary>
    /// The sketch commands, like the vertex ones, inherit everything but the caption. A new entry
    /// follows the same one-line pattern: derive from the Engine class and return its caption.
    /// </summary>
    public class ControlsEditingSketchDeleteCommandChinese : ControlsEditingSketchDeleteCommandClass { public override string Caption => "删除草图"; }

    public class ControlsEditingSketchFinishCommandChinese : ControlsEditingSketchFinishCommandClass { public override string Caption => "完成草图"; }

    public class ControlsEditingSketchFinishPartCommandChinese : ControlsEditingSketchFinishPartCommandClass { public override string Caption => "完成部件"; }

    public class ControlsEditingSketchPropertiesCommandChinese : ControlsEditingSketchPropertiesCommandClass { public override string Caption => "草图属性"; }

    public class ControlsEditingCopyCommandChinese : ControlsEditingCopyCommandClass { public override string Caption => "复制"; }

    public class ControlsEditingPasteCommandChinese : ControlsEditingPasteCommandClass { public override string Caption => "粘贴"; }

    public class ControlsEditingClearCommandChinese : ControlsEditingClearCommandClass { public override string Caption => "删除"; }

    /// <summary>
    /// Unlike its neighbours, this one derives from a tool class rather than a command class; here
    /// too only the caption changes.
    /// </summary>
    public class ControlsMapIdentifyToolClassChinese : ControlsMapIdentifyToolClass { public override string Caption => "识别"; }

    public class ControlsZoomToSelectedCommandClassChinese : ControlsZoomToSelectedCommandClass { public override string Caption => "缩放至所选要素"; }

    public class ControlsEditingAttributeCommandChinese : ControlsEditingAttributeCommandClass { public override string Caption => "属性"; }
}
