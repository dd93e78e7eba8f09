// Stand-in for the host platform (KGIS.Framework.EngineEditor), written for this project: the
// edit sketch's geometry with its vertex insert and delete, and the vertex picked for it.
using System;
using ESRI.ArcGIS.Geometry;

namespace KGIS.Framework.EngineEditor
{
    public class EditVertexInfo
    {
        public IPoint Point { get; private set; }
        public bool IsVertex { get; private set; }
        public int PartIndex { get; private set; }
        public int VertexIndex { get; private set; }

        public void SetEditVertexInfo(IPoint point, bool isVertex, int partIndex, int vertexIndex)
        {
            Point = point;
            IsVertex = isVertex;
            PartIndex = partIndex;
            VertexIndex = vertexIndex;
        }
    }

    public class SketchGeometry : ISketchGeometry
    {
        public SketchGeometry(IGeometry geometry, ISpatialReference spatialReference, bool isEditing) => throw new NotImplementedException("stage 2");

        public IGeometry Geometry { get; private set; }
        public EditVertexInfo EditVertexInfo { get; } = new EditVertexInfo();
        public void Update() => throw new NotImplementedException("stage 2");
        public void InsertVertexEdit() => throw new NotImplementedException("stage 2");
        public void DeleteVertexEdit() => throw new NotImplementedException("stage 2");
        public void Deactivate() => throw new NotImplementedException("stage 2");
    }
}
