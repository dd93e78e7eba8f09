/*
 * Side choices numbered from 1; LeftAndRight is 3, the sum of Left and Right.
 */
namespace Elrozo.Plugin.EngineEditor.Views
{
    public enum DrawMode
    {
        Left = 1,
        Right = 2,
        LeftAndRight = 3
    }
}
