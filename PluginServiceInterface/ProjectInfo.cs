using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Elrozo.PluginServiceInterface
{
    /// <summary>
    /// A project (*.KBG, *.prj, *.KAP): the map document as base64 in TempData, the image list and
    /// the saved view extent, stored as XML in ProjDir\ProjName+ProjSuffix.
    /// </summary>
    public class ProjectInfo
    {
        public string ProjName { get; set; }
        public string ProjSuffix { get; set; }
        public string ProjDir { get; set; }
        /// <summary>
        /// The project's map document, base64.
        /// </summary>
        public string TempData { get; set; }
        public List<string> ImgPath { get; set; } = new List<string>();
        public MapExtent MapExtent { get; set; }

        /// <summary>
        /// Reads a project file; its name, suffix and folder are taken from where it lies now.
        /// Null when the file is missing or not a project.
        /// </summary>
        public static ProjectInfo OpenProject(string path)
        {
            if (!File.Exists(path))
                return null;
            try
            {
                ProjectInfo info;
                using (var stream = File.OpenRead(path))
                    info = (ProjectInfo)new XmlSerializer(typeof(ProjectInfo)).Deserialize(stream);
                info.ProjName = Path.GetFileNameWithoutExtension(path);
                info.ProjSuffix = Path.GetExtension(path);
                info.ProjDir = Path.GetDirectoryName(path);
                return info;
            }
            catch (System.InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the project file. A map document opened on its own (suffix .mxd) has no project
        /// file: the map view saves the document itself.
        /// </summary>
        public void Save()
        {
            if (string.Equals(ProjSuffix, ".mxd", System.StringComparison.OrdinalIgnoreCase))
                return;
            using (var stream = File.Create(Path.Combine(ProjDir, ProjName + ProjSuffix)))
                new XmlSerializer(typeof(ProjectInfo)).Serialize(stream, this);
        }

        /// <summary>
        /// The project's own database, beside the project file.
        /// </summary>
        public string GetProjDBPath()
        {
            return ProjDir + "\\" + ProjName + ".gdb";
        }

        public string GetSchemeDBPath()
        {
            return ProjDir + "\\scheme.gdb";
        }

        /// <summary>
        /// The field-survey assistant's database.
        /// </summary>
        public string GetDHZSDBPath()
        {
            return ProjDir + "\\外业助手.gdb";
        }
    }

    /// <summary>
    /// A saved view extent.
    /// </summary>
    public class MapExtent
    {
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }
    }

    /// <summary>
    /// Marks a control that shows the project's map.
    /// </summary>
    public interface IKMap
    {
    }
}
