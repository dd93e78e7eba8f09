// Stand-in for the host platform (KGIS.Framework.Menus[.Entities]), written for this project:
// the combo-box command contract and the menu entries (pages, groups, items) the toolbars are
// built from. The entries load with XmlSerializer, e.g.
//   <MenuPageEntity><Childs><MenuGroupEntity Name="..."><Childs>
//     <MenuItemEntity Name="..." ItemType="toolitem" CommandId="Namespace.Class" Bundle="Assembly"
//                     ShortcutKeys="Shift+X" SmallImage="Images\x16.png" />
//   </Childs></MenuGroupEntity></Childs></MenuPageEntity>
// Image paths are relative to the program's folder.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using KGIS.Framework.Utils;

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
        [XmlAttribute] public string Name { get; set; }
        public List<MenuItemEntity> Childs { get; set; }
    }

    public class MenuItemEntity
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string ItemType { get; set; }
        [XmlAttribute] public string CommandId { get; set; }
        [XmlAttribute] public string Bundle { get; set; }
        [XmlAttribute] public string ShortcutKeys { get; set; }
        [XmlAttribute] public string SmallImage { get; set; }
        [XmlAttribute] public string LargeImage { get; set; }

        public Image GetSmallImage() => LoadImage(SmallImage);
        public Image GetLargeImage() => LoadImage(LargeImage);

        // null when the entry names no image or the file is missing.
        private static Image LoadImage(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return null;
            path = Path.Combine(SysAppPath.GetCurrentAppPath(), path);
            return File.Exists(path) ? Image.FromFile(path) : null;
        }
    }
}
