/*
 * Serves as the abstract base for renderers and supplies GetDefault, which builds a new simple
 * renderer on each call.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public abstract class Renderer : TypeObject
    {
        public static Renderer GetDefault()
        {
            // The fill colour is AliceBlue and the outline is black at width 0.4;
            // CommonMethod.GetInt4ColorFromColor converts both colours. The SLSymbol given here
            // replaces the one that the SFSymbol constructor creates.
            return new XSDClass.SimpleRenderer()
            {
                Label = "默认样式",
                Symbol = new XSDClass.SFSymbol()
                {
                    Color = CommonMethod.GetInt4ColorFromColor(System.Drawing.Color.AliceBlue),
                    Outline = new SLSymbol()
                    {
                        Color = CommonMethod.GetInt4ColorFromColor(System.Drawing.Color.Black),
                        Width = 0.4,
                    },
                }
            };
        }
    }
}
