/*
 * Describes one field of a feature class for XML serialization. IsRequired and IsEditable are
 * nullable booleans excluded from XML. The Required and Editable strings stand in for them: they
 * return null when the value is unset and parse text back on assignment.
 */
using System.Xml.Serialization;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 要素类的字段信息Handler
    /// </summary>
    public class GPFieldInfoEx
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 字段别名
        /// </summary>
        public string AliasName { get; set; }

        /// <summary>
        /// 字段模型名称
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// 字段类型
        /// </summary>
        public esriFieldType FieldType { get; set; }

        /// <summary>
        /// 是否可以为空
        /// </summary>
        public bool IsNullable { get; set; }

        /// <summary>
        /// 是否必填
        /// </summary>
        [XmlIgnore]
        public bool? IsRequired { get; set; }

        /// <summary>
        /// 必填
        /// </summary>
        public string Required
        {
            get
            {
                // An unset value stays null; a set value prints as True or False.
                if (!IsRequired.HasValue) return null;
                return IsRequired.Value.ToString();
            }
            set
            {
                // Null or empty text leaves IsRequired unchanged. TRUE or true sets it to true,
                // and any other text, such as yes or 1, sets it to false.
                if (!string.IsNullOrEmpty(value))
                {
                    IsRequired = string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
                }
            }
        }

        /// <summary>
        /// 是否可以编辑
        /// </summary>
        [XmlIgnore]
        public bool? IsEditable { get; set; }

        /// <summary>
        /// 是否可以编辑
        /// </summary>
        public string Editable
        {
            get
            {
                if (!IsEditable.HasValue) return null;
                return IsEditable.Value.ToString();
            }
            set
            {
                // Follows the same rule as Required, so the True written by the getter reads back
                // as true.
                if (!string.IsNullOrEmpty(value))
                {
                    IsEditable = string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
                }
            }
        }

        /// <summary>
        /// AliasName is left null, while Name and ModelName start empty.
        /// </summary>
        public GPFieldInfoEx()
        {
            Name = "";
            ModelName = "";
        }
    }
}
