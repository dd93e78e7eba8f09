// Stand-in for ArcGIS Engine (ESRI.ArcGIS.ADF), written for this project: releases COM objects,
// and only those; the stand-in's own objects are plain .NET objects and are left to the collector.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.ADF
{
    public class ComReleaser : IDisposable
    {
        private readonly List<object> managed = new List<object>();

        public static void ReleaseCOMObject(object o)
        {
            if (o != null && Marshal.IsComObject(o))
                while (Marshal.ReleaseComObject(o) > 0)
                {
                }
        }

        public void ManageLifetime(object o)
        {
            managed.Add(o);
        }

        public void Dispose()
        {
            foreach (object o in managed)
                ReleaseCOMObject(o);
            managed.Clear();
        }
    }
}
