// Stand-in for the host platform (KGIS.Framework.Utils), written for this project: the log.
using System;

namespace KGIS.Framework.Utils
{
    public static class LogAPI
    {
        public static void Debug(object message) => throw new NotImplementedException("stage 2");
    }
}
