/*
 * Declares the renderer of Type simple, which holds one symbol. Label and description start empty,
 * and the symbol starts as a new SFSymbol.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class SimpleRenderer : Renderer
    {
        public Symbol Symbol { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }

        public SimpleRenderer()
        {
            Type = "simple";
            Label = "";
            Description = "";
            Symbol = new SFSymbol();
        }
    }
}
