// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Geodatabase), written for this project: selection sets
// (OIDs of one feature class) and their ID enumerators.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ESRI.ArcGIS.Geodatabase
{
    internal class SelectionSet : ISelectionSet
    {
        private readonly FeatureClass featureClass;
        private readonly SortedSet<int> ids = new SortedSet<int>();

        internal SelectionSet(FeatureClass featureClass)
        {
            this.featureClass = featureClass;
        }

        public int Count => ids.Count;
        public IEnumIDs IDs => new EnumIDs(ids.ToList());
        public void Add(int OID) => ids.Add(OID);

        // The engine reads Count OIDs on from OIDList: callers pass the first element of an array.
        public void AddList(int Count, ref int OIDList)
        {
            for (int i = 0; i < Count; i++)
                ids.Add(Unsafe.Add(ref OIDList, i));
        }

        public void RemoveList(int Count, ref int OIDList)
        {
            for (int i = 0; i < Count; i++)
                ids.Remove(Unsafe.Add(ref OIDList, i));
        }

        public void Search(IQueryFilter QueryFilter, bool Recycling, out ICursor Cursor)
        {
            Cursor = new FeatureCursor(featureClass, featureClass.Query(QueryFilter).Where(ids.Contains).ToList());
        }
    }

    // Next gives -1 once the IDs are used up.
    internal class EnumIDs : IEnumIDs
    {
        private readonly List<int> ids;
        private int position;

        internal EnumIDs(List<int> ids)
        {
            this.ids = ids;
        }

        public int Next() => position < ids.Count ? ids[position++] : -1;
        public void Reset() => position = 0;
    }
}
