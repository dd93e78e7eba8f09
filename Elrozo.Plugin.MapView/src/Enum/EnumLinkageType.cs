namespace Elrozo.Plugin.MapView.Enum
{
    /// <summary>
    /// 枚举联动类型
    /// </summary>
    public enum EnumLinkageType
    {
        /// <summary>
        /// The numeric values are explicit, so the order can change without renumbering stored
        /// values.
        /// </summary>
        None = 0,

        /// <summary>
        /// A plain row that only sets display and value paths: the default, as None.
        /// </summary>
        Normal = 0,

        Equal = 1,

        KeyValueEqual = 2,

        SubItem = 3,
    }
}
