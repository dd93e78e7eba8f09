/*
 * Holds one attribute field's description, copied from an ArcShapeFileDLL ShapeField. The copying
 * constructor starts FieldAlias equal to FieldName; the label dialog lists fields by FieldAlias
 * and keeps FieldName as the selected value.
 */
using ArcShapeFileDLL;
namespace Elrozo.Mobile.Shape2KOTool
{
    public class ShapeFieldInfo
    {
        //
        // 摘要:
        //     包含表中存储的字段名称的字符串值。表中的字符添加到 DBASE 下的公共语言运行时类型（“中国”）进行编码 此字段的长度受DBASE 允许的字段名称的最大字符长度（当前为 DBASE10 个字符或字段长度限制）
        public  string FieldName { get; set; }
        public string FieldAlias { get; set; }
       

        //
        // 摘要:
        //     存储小数点右边的位数（如果字段包含浮点值）。 对于包含整数或文本信息的字段，此值设置为 0。
        public  short FieldDecimal { get; set; }
        public short FieldSize { get; set; }
        public eFieldType FieldType { get; set; }
        public ShapeFieldInfo(ShapeField sf)
        {
            this.FieldDecimal = sf.FieldDecimal;
            this.FieldName = sf.FieldName;
            this.FieldAlias = sf.FieldName;
            this.FieldSize = sf.FieldSize;
            this.FieldType = (eFieldType)sf.FieldType;
        }

        public ShapeFieldInfo()
        {
        }
    }
}
