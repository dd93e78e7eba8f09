namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 字体; Weight "bold" and Decoration "underline" mark those styles.
    /// </summary>
    public class ESRIFont
    {
        public string Family { get; set; }
        public int Size { get; set; }
        public string Weight { get; set; }
        public string Decoration { get; set; }
    }
}
