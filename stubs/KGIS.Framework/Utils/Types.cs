// Stand-in for the host platform (KGIS.Framework.Utils.Interface, .Utils.Enum), written for this
// project: the message package that Platform.SendMsg carries, and the product enum.
namespace KGIS.Framework.Utils.Interface
{
    public class NotifyMsgPackage
    {
        public string MsgType { get; set; }
        public object Content { get; set; }
    }
}

namespace KGIS.Framework.Utils.Enum
{
    public enum enumProductType
    {
        HD
    }
}
