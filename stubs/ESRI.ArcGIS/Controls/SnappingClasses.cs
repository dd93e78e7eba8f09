// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the feature snap
// agent (it only holds its settings) and the snapping feedback.
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Controls
{
    public class EngineFeatureSnapClass : IEngineFeatureSnapAgent
    {
        public IFeatureClass FeatureClass { get; set; }
        public esriGeometryHitPartType HitType { get; set; }
    }

    public class SnappingFeedbackClass : ISnappingFeedback
    {
        public void Initialize(object hook, ISnappingEnvironment snappingEnv, bool displaySnapTip) => throw new NotImplementedException("stage 2");
        public void Update(ISnappingResult result, int hDC) => throw new NotImplementedException("stage 2");
        public void Refresh(int hDC) => throw new NotImplementedException("stage 2");
    }
}
