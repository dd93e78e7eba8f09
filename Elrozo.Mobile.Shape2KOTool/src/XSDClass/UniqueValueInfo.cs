namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// One class of a unique-value renderer: the field value and the symbol it is drawn with.
    /// </summary>
    public class UniqueValueInfo
    {
        public string Value { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public Symbol Symbol { get; set; }
    }
}
