/*
 * Lists the editor kinds a property can use. Default is 0, and the rest count up from TextBox at 1
 * to AutoCompleteBox at 7.
 */
namespace Elrozo.Plugin.MapView.Enum
{
    /// <summary>
    /// 属性编辑器类型
    /// </summary>
    public enum enumPropertyType
    {
        /// <summary>
        /// 文本编辑器
        /// </summary>
        Default = 0,

        TextBox,

        ComboBox,

        CheckBox,

        DatePicker,

        SpinEdit,

        ButtonEdit,

        AutoCompleteBox,
    }
}
