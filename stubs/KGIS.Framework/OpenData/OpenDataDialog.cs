// Stand-in for the host platform (KGIS.Framework.OpenData.*), written for this project: the
// open-data dialog, its filter, and the data objects it returns. The dialog browses folders and
// lists what its filters let through: shapefiles, the feature classes of *.gdb folders (one
// shapefile each, a subfolder per feature dataset; their full name is <gdb>\[<dataset>\]<class>),
// rasters, layer files (.lyr) and tile packages (.kotiles). A test picks in the user's place:
// while Answers is not empty, ShowDialog takes the next entry (the full names picked; null or
// none cancels) instead of showing the dialog.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using KGIS.Framework.OpenData.InterFace;

namespace KGIS.Framework.OpenData.InterFace
{
    public interface ISpatialDataObject
    {
        string Name { get; }
        string FullName { get; }
        IName DatasetName { get; }
        esriDatasetType DatasetType { get; }
    }

    public interface ISpatialDataObjectFilter
    {
        bool CanDisplayObject(string fullName);
    }
}

namespace KGIS.Framework.OpenData.Filter
{
    public class FilterDatasetsAndLayers : ISpatialDataObjectFilter
    {
        internal static readonly string[] RasterExtensions = { ".tif", ".tiff", ".img", ".jpg", ".png", ".bmp" };

        public bool CanDisplayObject(string fullName)
        {
            string extension = Path.GetExtension(fullName).ToLowerInvariant();
            return extension == ".shp" || extension == ".lyr" || extension == ".kotiles" || RasterExtensions.Contains(extension)
                || Control.SpatialDataObject.GdbOf(fullName) != null;
        }
    }
}

namespace KGIS.Framework.OpenData.Control
{
    public class OpenDataDialog
    {
        private static string finalLocation;
        private readonly List<ISpatialDataObjectFilter> filters = new List<ISpatialDataObjectFilter>();

        public static Queue<string[]> Answers { get; } = new Queue<string[]>();

        public string Title { get; set; }
        public bool AllowMultiSelect { get; set; }
        public bool RestoreLocation { get; set; }
        public string StartLocation { get; set; }
        // The folder the last dialog ended in, kept for the next one.
        public string FinalLocation { get => finalLocation; set => finalLocation = value; }
        public List<ISpatialDataObject> Selection { get; } = new List<ISpatialDataObject>();

        public void AddFilter(ISpatialDataObjectFilter filter, bool defaultFilter)
        {
            filters.Add(filter);
        }

        public DialogResult ShowDialog()
        {
            Selection.Clear();
            string[] picked = Answers.Count > 0 ? Answers.Dequeue() : Browse();
            if (picked == null || picked.Length == 0)
                return DialogResult.Cancel;
            Selection.AddRange(picked.Select(SpatialDataObject.FromPath));
            FinalLocation = Path.GetDirectoryName(SpatialDataObject.GdbOf(picked[0]) ?? picked[0]);
            return DialogResult.OK;
        }

        private string[] Browse()
        {
            string folder = Directory.Exists(StartLocation) ? StartLocation
                : RestoreLocation && Directory.Exists(FinalLocation) ? FinalLocation
                : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            using (var form = new Form { Text = Title, Width = 560, Height = 420, StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false })
            {
                var path = new TextBox { Dock = DockStyle.Top, ReadOnly = true };
                var list = new ListView { Dock = DockStyle.Fill, View = View.List, MultiSelect = AllowMultiSelect, HideSelection = false };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
                var cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
                var ok = new Button { Text = "添加" };
                var up = new Button { Text = "上一级" };
                buttons.Controls.AddRange(new System.Windows.Forms.Control[] { cancel, ok, up });
                form.Controls.AddRange(new System.Windows.Forms.Control[] { list, path, buttons });
                form.CancelButton = cancel;

                Action<string> show = dir =>
                {
                    folder = dir;
                    path.Text = dir;
                    list.Items.Clear();
                    bool inGdb = SpatialDataObject.GdbOf(Path.Combine(dir, "x")) != null;
                    foreach (string sub in Directory.GetDirectories(dir).OrderBy(d => d))
                        list.Items.Add(new ListViewItem("[" + Path.GetFileName(sub) + "]") { Tag = sub });
                    foreach (string file in Directory.GetFiles(dir).OrderBy(f => f))
                    {
                        string fullName = inGdb && file.EndsWith(".shp", StringComparison.OrdinalIgnoreCase) ? file.Substring(0, file.Length - 4) : file;
                        if ((!inGdb || fullName != file) && (filters.Count == 0 || filters.Any(f => f.CanDisplayObject(fullName))))
                            list.Items.Add(new ListViewItem(Path.GetFileName(fullName)) { Tag = fullName });
                    }
                };
                Func<bool> accept = () =>
                {
                    var items = list.SelectedItems.Cast<ListViewItem>().Select(i => (string)i.Tag).Where(p => !Directory.Exists(p)).ToArray();
                    if (items.Length == 0)
                        return false;
                    form.Tag = items;
                    form.DialogResult = DialogResult.OK;
                    return true;
                };
                list.ItemActivate += (s, e) =>
                {
                    string target = (string)list.SelectedItems[0].Tag;
                    if (Directory.Exists(target))
                        show(target);
                    else
                        accept();
                };
                ok.Click += (s, e) => accept();
                up.Click += (s, e) =>
                {
                    string parent = Path.GetDirectoryName(folder);
                    if (!string.IsNullOrEmpty(parent))
                        show(parent);
                };
                show(folder);
                var owner = Platform.Platform.Instance.Host?.MainWindow;
                return form.ShowDialog(owner) == DialogResult.OK ? (string[])form.Tag : null;
            }
        }
    }

    internal class SpatialDataObject : ISpatialDataObject
    {
        public string Name { get; private set; }
        public string FullName { get; private set; }
        public IName DatasetName { get; private set; }
        public esriDatasetType DatasetType { get; private set; }

        // The *.gdb folder the full name lies in, or null.
        internal static string GdbOf(string fullName)
        {
            for (string dir = Path.GetDirectoryName(fullName); !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir))
            {
                if (dir.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase))
                    return dir;
            }
            return null;
        }

        // Layer files and tile packages carry no dataset; the rest are opened to get theirs.
        internal static ISpatialDataObject FromPath(string fullName)
        {
            var data = new SpatialDataObject { Name = Path.GetFileName(fullName), FullName = fullName };
            string extension = Path.GetExtension(fullName).ToLowerInvariant();
            string gdb = GdbOf(fullName);
            IFeatureWorkspace workspace = null;
            if (gdb != null)
                workspace = new FileGDBWorkspaceFactoryClass().OpenFromFile(gdb, 0) as IFeatureWorkspace;
            else if (extension == ".shp")
                workspace = new ShapefileWorkspaceFactoryClass().OpenFromFile(Path.GetDirectoryName(fullName), 0) as IFeatureWorkspace;
            if (workspace != null)
            {
                data.DatasetName = (workspace.OpenFeatureClass(Path.GetFileNameWithoutExtension(fullName)) as IDataset).FullName;
                data.DatasetType = esriDatasetType.esriDTFeatureClass;
            }
            else if (Filter.FilterDatasetsAndLayers.RasterExtensions.Contains(extension))
            {
                var rasters = new RasterWorkspaceFactory().OpenFromFile(Path.GetDirectoryName(fullName), 0) as IRasterWorkspace;
                data.DatasetName = (rasters.OpenRasterDataset(data.Name) as IDataset)?.FullName;
                data.DatasetType = esriDatasetType.esriDTRasterDataset;
            }
            return data;
        }
    }
}
