// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Controls), written for this project: the pop-up menu of
// commands.
using System;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Controls
{
    public class ToolbarMenuClass : IToolbarMenu
    {
        public void AddItem(object Item, int SubType, int index, bool beginGroup, esriCommandStyles Style) => throw new NotImplementedException("stage 2");
        public void SetHook(object hook) => throw new NotImplementedException("stage 2");
        public void PopupMenu(int x, int y, int hWndParent) => throw new NotImplementedException("stage 2");
    }
}
