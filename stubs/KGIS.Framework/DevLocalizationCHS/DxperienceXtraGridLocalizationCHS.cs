// Stand-in for the host platform (KGIS.Framework.DevLocalizationCHS), written for this project:
// the grid's Chinese texts.
using DevExpress.XtraGrid.Localization;

namespace KGIS.Framework.DevLocalizationCHS
{
    public class DxperienceXtraGridLocalizationCHS : GridLocalizer
    {
    }
}
