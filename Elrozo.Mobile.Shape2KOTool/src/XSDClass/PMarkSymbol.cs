namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// Picture marker: the image is held as base64 PNG text.
    /// </summary>
    public class PMarkSymbol : MSymbol
    {
        public string ImageData { get; set; }

        public PMarkSymbol()
        {
            Type = "esriPMS";
            Size = 5;
        }
    }
}
