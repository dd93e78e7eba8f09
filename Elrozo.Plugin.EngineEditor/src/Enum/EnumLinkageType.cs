/*
 * Four linkage kinds, numbered from None at 0 to SubItem at 3.
 */
namespace Elrozo.Plugin.EngineEditor.Enum
{
    public enum EnumLinkageType
    {
        None = 0,
        Equal = 1,
        KeyValueEqual = 2,
        SubItem = 3
    }
}
