/*
 * Editor control kinds for a property, numbered 0 to 7, with Default as 0.
 */
namespace Elrozo.Plugin.EngineEditor.Enum
{
    public enum enumPropertyType
    {
        Default = 0,
        TextBox = 1,
        ComboBox = 2,
        CheckBox = 3,
        DatePicker = 4,
        SpinEdit = 5,
        ButtonEdit = 6,
        AutoCompleteBox = 7
    }
}
