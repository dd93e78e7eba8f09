// Stand-in for ArcGIS Engine, written for this project: the helper behind COM's named indexed
// properties (pc.Point[i] beside pc.get_Point(i)), which plain C# interfaces cannot declare.
using System;

namespace ESRI.ArcGIS
{
    public sealed class IndexedProperty<T>
    {
        private readonly Func<int, T> get;

        public IndexedProperty(Func<int, T> get)
        {
            this.get = get;
        }

        public T this[int index]
        {
            get { return get(index); }
        }
    }
}
