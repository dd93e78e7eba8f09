// Stand-in for ArcGIS Engine (ESRI.ArcGIS.Display), written for this project: the simple line,
// fill, marker and text symbols; they only hold their settings.
namespace ESRI.ArcGIS.Display
{
    /// <summary>
    /// Of these four symbols, only the fill symbol has its coclass-interface name here, while the
    /// engine's interop declares one for each.
    /// </summary>
    public class SimpleLineSymbolClass : ISimpleLineSymbol, ISymbol
    {
        public IColor Color { get; set; }
        public double Width { get; set; } = 1;
        public esriSimpleLineStyle Style { get; set; }
        public esriRasterOpCode ROP2 { get; set; } = esriRasterOpCode.esriROPCopyPen;
    }

    public class SimpleFillSymbolClass : ISimpleFillSymbol, ISymbol
    {
        public IColor Color { get; set; }
        public ILineSymbol Outline { get; set; }
        public esriRasterOpCode ROP2 { get; set; } = esriRasterOpCode.esriROPCopyPen;
    }

    public class SimpleFillSymbol : SimpleFillSymbolClass
    {
    }

    public class SimpleMarkerSymbolClass : ISimpleMarkerSymbol, ISymbol
    {
        public IColor Color { get; set; }
        public double Size { get; set; } = 8;
        public bool Outline { get; set; }
        public IColor OutlineColor { get; set; }
        public double OutlineSize { get; set; }
        public esriRasterOpCode ROP2 { get; set; } = esriRasterOpCode.esriROPCopyPen;
    }

    public class TextSymbolClass : ITextSymbol, ISymbol
    {
        public IColor Color { get; set; }
        public double Size { get; set; } = 10;
        public esriRasterOpCode ROP2 { get; set; } = esriRasterOpCode.esriROPCopyPen;
    }
}
