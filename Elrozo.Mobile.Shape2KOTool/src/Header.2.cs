using System;

namespace Elrozo.Mobile.Shape2KOTool
{
    /// <summary>
    /// 字段描述
    /// </summary>
    public class Header
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName = string.Empty;
        /// <summary>
        /// 类型
        /// </summary>
        public char FieldType;
        /// <summary>
        /// 字段偏移量
        /// </summary>
        public long Offset;
        /// <summary>
        /// 字段长度，以字节为单位
        /// </summary>
        public char FieldLength;
        /// <summary>
        /// 定点数的小树位数
        /// </summary>
        public char Decimal;
        /// <summary>
        /// 保留字段，用于将来软件升级使用
        /// </summary>
        public string Reserved = string.Empty;
        /// <summary>
        /// 保留字段，用于将来软件升级使用
        /// </summary>
        public char Reserved1;
    }
}
