// Stand-in for the host platform (KGIS.Framework.Menus[.Entities]), written for this project:
// the combo-box command contract and the menu entries (pages, groups, items) the toolbars are
// built from.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace KGIS.Framework.Menus
{
    public interface ICombox
    {
        object BarEditItem { get; }
        bool IsShowCaption { get; }
        void SetBarEditItem(object barItem);
    }
}

namespace KGIS.Framework.Menus.Entities
{
    public class MenuPageEntity
    {
        public List<MenuGroupEntity> Childs { get; set; }
    }

    public class MenuGroupEntity
    {
        public string Name { get; set; }
        public List<MenuItemEntity> Childs { get; set; }
    }

    public class MenuItemEntity
    {
        public string Name { get; set; }
        public string ItemType { get; set; }
        public string CommandId { get; set; }
        public string Bundle { get; set; }
        public string ShortcutKeys { get; set; }
        public Image GetSmallImage() => throw new NotImplementedException("stage 2");
        public Image GetLargeImage() => throw new NotImplementedException("stage 2");
    }
}
