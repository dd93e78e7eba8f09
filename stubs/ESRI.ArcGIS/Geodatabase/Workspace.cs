// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: the workspace
// of a folder of shapefiles, or of a folder named *.gdb standing for a file geodatabase (one
// shapefile per feature class, a subfolder per feature dataset), with its feature datasets and
// dataset names. One workspace object per folder, so every opener shares its feature classes and
// their rows. In an edit session changes stay in memory, logged per edit operation for undo and
// redo; StopEditing(true) writes the changed classes, StopEditing(false) drops the changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using Change = System.ValueTuple<ESRI.ArcGIS.Geodatabase.FeatureClass, int, ESRI.ArcGIS.Geodatabase.FeatureClass.Record, ESRI.ArcGIS.Geodatabase.FeatureClass.Record>;

namespace ESRI.ArcGIS.Geodatabase
{
    public class Workspace : IWorkspace, IFeatureWorkspace, IWorkspaceEdit, IDataset
    {
        private static readonly Dictionary<string, Workspace> opened = new Dictionary<string, Workspace>(StringComparer.OrdinalIgnoreCase);
        private readonly string folder;
        private readonly Dictionary<string, FeatureClass> classes = new Dictionary<string, FeatureClass>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, FeatureDataset> datasets = new Dictionary<string, FeatureDataset>(StringComparer.OrdinalIgnoreCase);
        private readonly Stack<List<Change>> undos = new Stack<List<Change>>();
        private readonly Stack<List<Change>> redos = new Stack<List<Change>>();
        private List<Change> operation;
        private bool undoRedo;
        internal readonly bool IsGdb;

        private Workspace(string pathName, string folder, bool gdb)
        {
            PathName = pathName;
            this.folder = folder;
            IsGdb = gdb;
        }

        // The workspace of a folder, made once per path (separators normalised, case ignored).
        internal static Workspace Open(string fileName, bool gdb)
        {
            string folder = Path.GetFullPath(fileName.Replace('\\', '/')).TrimEnd('/', '\\');
            string key = folder.Replace('\\', '/');
            lock (opened)
            {
                if (!opened.TryGetValue(key, out Workspace workspace))
                {
                    if (!Directory.Exists(folder))
                        throw new COMException("The workspace does not exist: " + fileName);
                    opened[key] = workspace = new Workspace(fileName.TrimEnd('/', '\\'), folder, gdb);
                }
                return workspace;
            }
        }

        internal bool IsEditing { get; private set; }

        public string PathName { get; }
        public esriWorkspaceType Type => IsGdb ? esriWorkspaceType.esriLocalDatabaseWorkspace : esriWorkspaceType.esriFileSystemWorkspace;
        public string Name => Path.GetFileName(folder);
        public string BrowseName => Name;
        IWorkspace IDataset.Workspace => this;
        public IName FullName => new DatasetName(this);

        // Like the engine, the feature classes are those outside feature datasets.
        public IEnumDataset get_Datasets(esriDatasetType DatasetType)
        {
            IEnumerable<IDataset> found = Enumerable.Empty<IDataset>();
            // Only feature classes and, in a *.gdb, feature datasets are found here; any other
            // dataset type, esriDTAny included, gives an empty enumeration, whereas the engine
            // lists the workspace's datasets of the requested type.
            if (DatasetType == esriDatasetType.esriDTFeatureClass)
                found = ClassesIn(folder);
            else if (DatasetType == esriDatasetType.esriDTFeatureDataset && IsGdb)
                found = Directory.GetDirectories(folder).Select(d => Dataset(Path.GetFileName(d)));
            return new EnumDataset(found);
        }

        // Only the statement the code sends: "delete from <table> [where <clause>]".
        public void ExecuteSQL(string sqlStmt)
        {
            Match m = Regex.Match(sqlStmt, @"^\s*delete\s+from\s+(\S+)(?:\s+where\s+(.+?))?\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success)
                throw new NotSupportedException("The stand-in runs only DELETE FROM <table> [WHERE ...]: " + sqlStmt);
            ((FeatureClass)OpenFeatureClass(m.Groups[1].Value)).DeleteSearchedRows(new QueryFilterClass { WhereClause = m.Groups[2].Value });
        }

        public IQueryDef CreateQueryDef() => new QueryDef(this);

        public IFeatureClass OpenFeatureClass(string Name)
        {
            if (Name.EndsWith(".shp", StringComparison.OrdinalIgnoreCase))
                Name = Name.Substring(0, Name.Length - 4);
            if (classes.TryGetValue(Name, out FeatureClass found))
                return found;
            string file = Shapefile(folder, Name), dataset = null;
            if (file == null && IsGdb)
                foreach (string dir in Directory.GetDirectories(folder))
                    if ((file = Shapefile(dir, Name)) != null)
                    {
                        dataset = Path.GetFileName(dir);
                        break;
                    }
            if (file == null)
                throw new COMException("The feature class " + Name + " was not found in " + PathName);
            return classes[Name] = new FeatureClass(this, file, dataset == null ? null : Dataset(dataset));
        }

        public void StartEditing(bool withUndoRedo)
        {
            // Failures of the engine reach .NET as COMException, but this stub throws
            // InvalidOperationException here, so a caller that catches only COMException will not
            // catch it.
            if (IsEditing)
                throw new InvalidOperationException("The workspace is already being edited: " + PathName);
            IsEditing = true;
            undoRedo = withUndoRedo;
            foreach (FeatureClass featureClass in classes.Values)
                featureClass.BeginSession();
        }

        public void StopEditing(bool saveEdits)
        {
            AbortEditOperation();
            IsEditing = false;
            undos.Clear();
            redos.Clear();
            foreach (FeatureClass featureClass in classes.Values)
                featureClass.EndSession(saveEdits);
        }

        public bool IsBeingEdited() => IsEditing;

        public void StartEditOperation()
        {
            // As in StartEditing, this stub reports the misuse with InvalidOperationException
            // rather than the COMException through which the engine's errors arrive.
            if (!IsEditing || operation != null)
                throw new InvalidOperationException(IsEditing ? "An edit operation is already open." : "The workspace is not being edited.");
            operation = new List<Change>();
        }

        public void StopEditOperation()
        {
            if (operation != null && operation.Count > 0 && undoRedo)
            {
                undos.Push(operation);
                redos.Clear();
            }
            operation = null;
        }

        public void AbortEditOperation()
        {
            if (operation != null)
                Undo(operation);
            operation = null;
        }

        public void UndoEditOperation()
        {
            if (undos.Count == 0)
                return;
            Undo(undos.Peek());
            redos.Push(undos.Pop());
        }

        public void RedoEditOperation()
        {
            if (redos.Count == 0)
                return;
            foreach (Change change in redos.Peek())
                change.Item1.Set(change.Item2, change.Item4);
            undos.Push(redos.Pop());
        }

        public void HasUndos(ref bool hasUndos) => hasUndos = undos.Count > 0;
        public void HasRedos(ref bool hasRedos) => hasRedos = redos.Count > 0;

        // A change made to a class (its row before and after), kept in the open edit operation.
        internal void Log(FeatureClass featureClass, int oid, FeatureClass.Record before, FeatureClass.Record after)
        {
            operation?.Add(new Change(featureClass, oid, before, after));
        }

        internal IEnumerable<IDataset> ClassesIn(string dir) =>
            Directory.GetFiles(dir).Where(f => f.EndsWith(".shp", StringComparison.OrdinalIgnoreCase))
                .Select(f => (IDataset)OpenFeatureClass(Path.GetFileNameWithoutExtension(f))).ToList();

        private static void Undo(List<Change> changes)
        {
            for (int i = changes.Count - 1; i >= 0; i--)
                changes[i].Item1.Set(changes[i].Item2, changes[i].Item3);
        }

        private static string Shapefile(string dir, string name) => Directory.GetFiles(dir)
            .FirstOrDefault(f => f.EndsWith(".shp", StringComparison.OrdinalIgnoreCase) && string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));

        private FeatureDataset Dataset(string name) => datasets.TryGetValue(name, out FeatureDataset dataset)
            ? dataset : datasets[name] = new FeatureDataset(this, name, Path.Combine(folder, name));
    }

    // A subfolder of a *.gdb: its classes share the coordinate system of the first.
    public class FeatureDataset : IFeatureDataset, IGeoDataset
    {
        private readonly Workspace workspace;
        private readonly string folder;

        internal FeatureDataset(Workspace workspace, string name, string folder)
        {
            this.workspace = workspace;
            this.folder = folder;
            Name = name;
        }

        public string Name { get; }
        public string BrowseName => Name;
        public IWorkspace Workspace => workspace;
        public IName FullName => new DatasetName(this);
        public ISpatialReference SpatialReference => Classes.FirstOrDefault()?.SpatialReference ?? GeometryBridge.SpatialReferenceFromWkt(null);

        public IEnvelope Extent
        {
            get
            {
                var bounds = new NetTopologySuite.Geometries.Envelope();
                foreach (FeatureClass featureClass in Classes)
                    bounds.ExpandToInclude(featureClass.Bounds);
                return FeatureClass.ToEnvelope(bounds, SpatialReference);
            }
        }

        private IEnumerable<FeatureClass> Classes => workspace.ClassesIn(folder).Cast<FeatureClass>();
    }

    internal class DatasetName : IName
    {
        private readonly object dataset;

        internal DatasetName(object dataset)
        {
            this.dataset = dataset;
        }

        public object Open() => dataset;
    }

    internal class EnumDataset : IEnumDataset
    {
        private readonly List<IDataset> items;
        private int position;

        internal EnumDataset(IEnumerable<IDataset> items)
        {
            this.items = items.ToList();
        }

        public IDataset Next() => position < items.Count ? items[position++] : null;
        public void Reset() => position = 0;
    }
}
