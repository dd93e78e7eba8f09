/*
 * Declares the abstract base for fill symbols, which adds an Outline line symbol to Symbol.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 面Symbol基类
    /// </summary>
    public abstract class FSymbol : Symbol
    {
        public LSymbol Outline { get; set; }
    }
}
