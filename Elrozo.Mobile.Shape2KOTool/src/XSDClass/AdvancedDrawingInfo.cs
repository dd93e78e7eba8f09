/*
 * Wraps a single DrawingInfo, which the constructor creates empty. ToJson and FromJson move the
 * whole object to and from JSON text through CommonMethod's serializer helpers.
 */
using Newtonsoft.Json;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 设置的名称：AdvancedDrawingInfo
    /// 设置的作用：存储反射绘制的图形信息
    /// </summary>
    public class AdvancedDrawingInfo
    {
        public DrawingInfo DrawingInfo { get; set; }
        public AdvancedDrawingInfo()
        {
            this.DrawingInfo = new DrawingInfo();
        }
        /// <summary>
        /// 转换成json格式
        /// </summary>
        public string ToJson()
        {
            return CommonMethod.SerializerToJson(this);
        }

        /// <summary>
        /// 返回JSON对象
        /// </summary>
        public static AdvancedDrawingInfo FromJson(string json)
        {
            return CommonMethod.DeSerializerFromJson<AdvancedDrawingInfo>(json);
        }
    }
}
