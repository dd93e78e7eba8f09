using System;
using System.Drawing.Imaging;
namespace Elrozo.Mobile.Shape2KOTool
{
    /// <summary>
    /// DBF文件头部的字段描述信息(每个字段32个字节)
    /// </summary>
    public struct Header
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName;
        /// <summary>
        /// 保留字节(用00H填充)
        /// </summary>
        public char Reserved1;
        /// <summary>
        /// 字段类型
        /// </summary>
        public char FieldType;
        /// <summary>
        /// 字段偏移量(相对记录首部)；
        /// dBase IV中不支持该属性，并用来保留字节
        /// </summary>
        public int Offset;
        /// <summary>
        /// 字段长度，以字节计数
        /// </summary>
        public char FieldLength;
        /// <summary>
        /// 小数点位数
        /// </summary>
        public char Decimal;
        /// <summary>
        /// 保留字节
        /// </summary>
        public string Reserved;
    }
}
