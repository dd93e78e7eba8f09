// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the built-in
// commands and tools the code creates or subclasses. Their members are virtual, as in the engine.
using System;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Controls
{
    public abstract class BuiltInCommand : ICommand
    {
        private readonly string caption;

        protected BuiltInCommand(string caption)
        {
            this.caption = caption;
        }

        public virtual int Bitmap => 0;
        public virtual string Caption => caption;
        public virtual string Category => "Controls";
        public virtual bool Checked => false;
        public virtual bool Enabled => throw new NotImplementedException("stage 2");
        public virtual int HelpContextID => 0;
        public virtual string HelpFile => null;
        public virtual string Message => caption;
        public virtual string Name => GetType().Name;
        public virtual string Tooltip => caption;
        public virtual void OnClick() => throw new NotImplementedException("stage 2");
        public virtual void OnCreate(object hook) => throw new NotImplementedException("stage 2");
    }

    public abstract class BuiltInTool : BuiltInCommand, ITool
    {
        protected BuiltInTool(string caption) : base(caption)
        {
        }

        public virtual int Cursor => 0;
        public virtual bool Deactivate() => throw new NotImplementedException("stage 2");
        public virtual bool OnContextMenu(int x, int y) => false;
        public virtual void OnDblClick() => throw new NotImplementedException("stage 2");
        public virtual void OnKeyDown(int keyCode, int shift) => throw new NotImplementedException("stage 2");
        public virtual void OnKeyUp(int keyCode, int shift) => throw new NotImplementedException("stage 2");
        public virtual void OnMouseDown(int button, int shift, int x, int y) => throw new NotImplementedException("stage 2");
        public virtual void OnMouseMove(int button, int shift, int x, int y) => throw new NotImplementedException("stage 2");
        public virtual void OnMouseUp(int button, int shift, int x, int y) => throw new NotImplementedException("stage 2");
        public virtual void Refresh(int hdc) => throw new NotImplementedException("stage 2");
    }

    public class ControlsClearSelectionCommandClass : BuiltInCommand, ControlsClearSelectionCommand
    {
        public ControlsClearSelectionCommandClass() : base("Clear Selected Features") { }
    }

    public class ControlsEditingClearCommandClass : BuiltInCommand
    {
        public ControlsEditingClearCommandClass() : base("Delete") { }
    }

    public class ControlsEditingVertexDeleteCommandClass : BuiltInCommand
    {
        public ControlsEditingVertexDeleteCommandClass() : base("Delete Vertex") { }
    }

    public class ControlsEditingVertexInsertCommandClass : BuiltInCommand
    {
        public ControlsEditingVertexInsertCommandClass() : base("Insert Vertex") { }
    }

    public class ControlsUndoCommandClass : BuiltInCommand
    {
        public ControlsUndoCommandClass() : base("Undo") { }
    }

    public class ControlsRedoCommandClass : BuiltInCommand
    {
        public ControlsRedoCommandClass() : base("Redo") { }
    }

    public class ControlsMapRefreshViewCommandClass : BuiltInCommand
    {
        public ControlsMapRefreshViewCommandClass() : base("Refresh View") { }
    }

    public class ControlsEditingEditToolClass : BuiltInTool, ControlsEditingEditTool
    {
        public ControlsEditingEditToolClass() : base("Edit Tool") { }
    }

    public class ControlsEditingSketchToolClass : BuiltInTool
    {
        public ControlsEditingSketchToolClass() : base("Sketch Tool") { }
    }

    public class ControlsMapPanToolClass : BuiltInTool
    {
        public ControlsMapPanToolClass() : base("Pan") { }
    }

    public class ControlsEditingVertexMoveCommandClass : BuiltInCommand { public ControlsEditingVertexMoveCommandClass() : base("Move") { } }
    public class ControlsEditingVertexMoveToCommandClass : BuiltInCommand { public ControlsEditingVertexMoveToCommandClass() : base("Move To") { } }
    public class ControlsEditingSketchDeleteCommandClass : BuiltInCommand { public ControlsEditingSketchDeleteCommandClass() : base("Delete Sketch") { } }
    public class ControlsEditingSketchFinishCommandClass : BuiltInCommand { public ControlsEditingSketchFinishCommandClass() : base("Finish Sketch") { } }
    public class ControlsEditingSketchFinishPartCommandClass : BuiltInCommand { public ControlsEditingSketchFinishPartCommandClass() : base("Finish Part") { } }
    public class ControlsEditingSketchPropertiesCommandClass : BuiltInCommand { public ControlsEditingSketchPropertiesCommandClass() : base("Sketch Properties") { } }
    public class ControlsEditingCopyCommandClass : BuiltInCommand { public ControlsEditingCopyCommandClass() : base("Copy") { } }
    public class ControlsEditingPasteCommandClass : BuiltInCommand { public ControlsEditingPasteCommandClass() : base("Paste") { } }
    public class ControlsEditingAttributeCommandClass : BuiltInCommand { public ControlsEditingAttributeCommandClass() : base("Attributes") { } }
    public class ControlsZoomToSelectedCommandClass : BuiltInCommand { public ControlsZoomToSelectedCommandClass() : base("Zoom To Selected Features") { } }
    public class ControlsMapIdentifyToolClass : BuiltInTool { public ControlsMapIdentifyToolClass() : base("Identify") { } }
}
