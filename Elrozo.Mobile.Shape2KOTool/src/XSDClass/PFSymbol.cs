namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// Picture fill: the image is held as base64 text of the ContentType given.
    /// </summary>
    public class PFSymbol : FSymbol
    {
        public string ImageData { get; set; }
        public string ContentType { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public string Url { get; set; }

        public PFSymbol()
        {
            Type = "esriPFS";
            Outline = new SLSymbol();
        }
    }
}
