/*
 * Declares a void delegate with no parameters, so its handlers receive no sender or arguments.
 */
namespace Elrozo.Plugin.EngineEditor.Views
{
    public delegate void FeatureSelectEventHandler();
}
