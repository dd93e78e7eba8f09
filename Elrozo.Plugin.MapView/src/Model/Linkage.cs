/*
 * Data holder for a linkage between a source and a target property. It carries display names, a
 * query type, combo box binding paths and the last value seen on each side. Its only behaviour is
 * the fallback of the two binding paths to default member names.
 */
using System;

namespace Elrozo.Plugin.MapView.Model
{
    /// <summary>
    /// 级联模型
    /// </summary>
    public class Linkage
    {
        /// <summary>
        /// 联源数据属性名(当前属性名，不能为空)
        /// </summary>
        public string SourcePropertyName { get; set; }
        /// <summary>
        /// 目标属性名
        /// </summary>
        public string TargetPropertyName { get; set; }
        /// <summary>
        /// 源属性显示名
        /// </summary>
        public string SourcePropertyAliasName { get; set; }
        /// <summary>
        /// 目标属性显示名
        /// </summary>
        public string TargetPropertyAliasName { get; set; }
        /// <summary>
        /// 查询语句类型
        /// </summary>
        public Enum.EnumLinkageType LinkageType { get; set; }
        private string _DisplayPath;
        /// <summary>
        /// 显示值
        /// </summary>
        public string DisplayMemberPath
        {
            get
            {
                // A null, empty or whitespace-only setting returns "NAME", so a binding always
                // gets a member path. The field itself still keeps what was set.
                if (string.IsNullOrWhiteSpace(_DisplayPath)) return "NAME";
                return _DisplayPath;
            }
            set
            {
                _DisplayPath = value;
            }
        }
        private string _ValuePath;
        /// <summary>
        /// 作为下拉框时绑定的值
        /// </summary>
        public string ValuePath
        {
            get
            {
                // The same fallback as the display path, but to "CODE". For example, setting "  "
                // makes the getter return "CODE".
                if (string.IsNullOrWhiteSpace(_ValuePath)) return "CODE";
                return _ValuePath;
            }
            set
            {
                _ValuePath = value;
            }
        }
        /// <summary>
        /// 作为下拉框下拉显示时是否分组
        /// </summary>
        public bool IsGroup { get; set; }
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// 存放源属性值，方便拿到联动时的上一个值做特殊处理
        /// </summary>
        public string SourcePropertyValue { get; set; }
        /// <summary>
        /// 存放目标属性值
        /// </summary>
        public string TargetPropertyValue { get; set; }
       
    }
}
