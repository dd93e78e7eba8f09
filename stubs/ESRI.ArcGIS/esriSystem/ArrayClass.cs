// Stand-in for ArcGIS Engine (ESRI.ArcGIS.esriSystem), written for this project: the object array,
// its coclass-interface name (new Array()), and the set.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public class ArrayClass : IArray
    {
        private readonly List<object> items = new List<object>();

        public int Count => items.Count;
        public object get_Element(int index) => items[index];
        public void Add(object unk) => items.Add(unk);
    }

    public class Array : ArrayClass
    {
    }

    public class SetClass : ISet
    {
        private readonly List<object> items = new List<object>();
        private int next;

        public void Add(object unk) => items.Add(unk);
        public object Next() => next < items.Count ? items[next++] : null;
        public void Reset() => next = 0;
    }
}
