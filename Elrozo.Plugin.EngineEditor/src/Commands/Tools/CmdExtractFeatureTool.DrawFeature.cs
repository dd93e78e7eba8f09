using Elrozo.Plugin.EngineEditor.Common;
using ESRI.ArcGIS.Geodatabase;

namespace Elrozo.Plugin.EngineEditor.Commands.Tools
{
    public partial class CmdExtractFeatureTool
    {
        private int hoverOID = -1;

        /// <summary>
        /// Hover highlight: the parcel under the cursor, outlined as the graphic tempElement
        /// (Deactivate removes it).
        /// </summary>
        private void DrawFeature(IFeature feature)
        {
            tempElement = HoverHighlight.Draw(m_pHookHelper, tempElement, ref hoverOID, feature);
        }
    }
}
