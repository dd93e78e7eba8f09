using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// Draws each value of Field1 with its own symbol and every other value with DefaultSymbol;
    /// the Type string "uniqueValue" marks it in JSON.
    /// </summary>
    public class UniqueValueRenderer : Renderer
    {
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Field3 { get; set; }
        public string FieldDelimiter { get; set; }
        public Symbol DefaultSymbol { get; set; }
        public string DefaultLabel { get; set; }
        public List<UniqueValueInfo> UniqueValueInfos { get; set; }

        public UniqueValueRenderer()
        {
            Type = "uniqueValue";
            FieldDelimiter = ",";
            DefaultLabel = "";
            DefaultSymbol = new SFSymbol();
            UniqueValueInfos = new List<UniqueValueInfo>();
        }
    }
}
