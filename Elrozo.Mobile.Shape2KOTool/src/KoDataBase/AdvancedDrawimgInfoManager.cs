/*
 * Turns a layer's renderer and optional label info into a drawing-info JSON string built from
 * CIM-style symbol objects. GetRenderer picks the path: a simple renderer goes to one of three
 * public string builders by symbol kind, and a unique-value renderer is copied field by field,
 * with each symbol converted through GetCIMSymbolReferenceForSymbol. Each builder wraps a polygon,
 * line or point symbol in a symbol reference. It fills that symbol's layer list from a recursive
 * walk (GetCIMFill, GetLineSymbolLayers or GetCIMPoint) that flattens multi-layer symbols into one
 * ordered list. No state is kept between calls: each method builds new objects, and only
 * GetRenderer and the three string builders serialise with ToJson.
 */
using Elrozo.Mobile.Shape2KOTool.XSDClass;
using System;
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.KoDataBase
{
    /// <summary>
    /// Has no fields, so one instance can convert any number of layers in any order.
    /// </summary>
    public class AdvancedDrawimgInfoManager
    {
        /// <summary>
        /// Builds the drawing-info JSON for one layer. Simple renderers go to the fill, marker or
        /// line builder; unique-value renderers are rebuilt with symbols of the matching kind. The label info,
        /// if given, is attached as a one-item list.
        /// </summary>
        public string GetRenderer(Renderer itemInfoRender,LabelingInfo lablingInfo)
        {
            // Only the unique-value branch uses this container; in the simple branch the chosen
            // sub-builder creates and serialises its own.
            AdvancedDrawingInfo adtDrawInfo = new AdvancedDrawingInfo();
            if(itemInfoRender is SimpleRenderer)
            {
                Symbol symbol = (itemInfoRender as SimpleRenderer).Symbol;
                // Starts empty, so a simple renderer whose symbol is none of the three kinds, or
                // null, returns an empty string rather than null.
                string renderer ="";
                if (symbol is FSymbol)
                {
                    renderer = GetFillAdvanced(symbol as FSymbol, lablingInfo);
                }
                else if (symbol is MSymbol)
                {
                    renderer = GetMarkerAdvanced(symbol as MSymbol, lablingInfo);
                }
                else if (symbol is LSymbol)
                {
                    renderer = GetLineAdvanced(symbol as LSymbol, lablingInfo);
                }
                return renderer;
            }
            else if (itemInfoRender is UniqueValueRenderer)
            {
                UniqueValueRenderer sourceRenderer = itemInfoRender as UniqueValueRenderer;
                // A new renderer is built instead of serialising the source, so only these five
                // fields carry over and every symbol can be replaced by a CIM reference.
                UniqueValueRenderer uniqueValueRenderer = new UniqueValueRenderer()
                {
                    Field1 = sourceRenderer.Field1,
                    Field2 = sourceRenderer.Field2,
                    Field3 = sourceRenderer.Field3,
                    DefaultLabel = sourceRenderer.DefaultLabel,
                    FieldDelimiter = sourceRenderer.FieldDelimiter
                };
                // The default and every class symbol go through the overload matching their kind,
                // so each one is built as a polygon, line or point symbol.
                uniqueValueRenderer.DefaultSymbol = GetCIMSymbolReferenceForSymbol(sourceRenderer.DefaultSymbol);
                // Classes are converted in source order, so the output list keeps the same
                // indexing as the source UniqueValueInfos.
                for (int j = 0; j < sourceRenderer.UniqueValueInfos.Count; j++)
                {
                    UniqueValueInfo sourceInfo = sourceRenderer.UniqueValueInfos[j];
                    UniqueValueInfo uniqueValueInfo = new UniqueValueInfo()
                    {
                        Label = sourceInfo.Label,
                        Description = sourceInfo.Description,
                        Value = sourceInfo.Value
                    };
                    CIMSymbolReference cIMSymbolReference = GetCIMSymbolReferenceForSymbol(sourceInfo.Symbol);
                    // Each overload names its reference Symbol_1, which the default symbol keeps.
                    // The offset of two places class names after it: j = 0 gives Symbol_2 and j =
                    // 3 gives Symbol_5.
                    cIMSymbolReference.SymbolName = "Symbol_" + (j + 2);
                    uniqueValueInfo.Symbol = cIMSymbolReference;
                    uniqueValueRenderer.UniqueValueInfos.Add(uniqueValueInfo);
                }
                adtDrawInfo.DrawingInfo.Renderer = uniqueValueRenderer;
                // With null label info, the LabelingInfo property is left as the new
                // AdvancedDrawingInfo set it.
                if (lablingInfo != null)
                {
                    adtDrawInfo.DrawingInfo.LabelingInfo = new List<LabelingInfo>();
                    adtDrawInfo.DrawingInfo.LabelingInfo.Add(lablingInfo);
                }
                return adtDrawInfo.ToJson();
            }
            // Any other renderer type, or a null renderer, yields null, unlike the empty string
            // from the simple branch.
            return null;
        }

        /// <summary>
        /// Dispatches by runtime type because the three GetCIMSymbolReference overloads are chosen
        /// at compile time. Anything that is neither a marker nor a line, null included, is cast to
        /// FSymbol. A non-fill symbol becomes null there, and GetCIMFill returns an empty list for
        /// null, so the result is a polygon symbol with no layers.
        /// </summary>
        private CIMSymbolReference GetCIMSymbolReferenceForSymbol(Symbol symbol)
        {
            if (symbol is MSymbol)
            {
                return GetCIMSymbolReference(symbol as MSymbol);
            }
            if (symbol is LSymbol)
            {
                return GetCIMSymbolReference(symbol as LSymbol);
            }
            return GetCIMSymbolReference(symbol as FSymbol);
        }

        /// <summary>
        /// Builds the fill case as a simple renderer holding one polygon symbol named Symbol_1. It
        /// repeats the body of GetCIMSymbolReference(FSymbol) inline rather than calling it.
        /// </summary>
        public string GetFillAdvanced(FSymbol symbol,LabelingInfo lablingInfo)
        {
            AdvancedDrawingInfo adtDrawInfo = new AdvancedDrawingInfo();
            SimpleRenderer simpleRenderer = new SimpleRenderer();
            adtDrawInfo.DrawingInfo.Renderer = simpleRenderer;
            CIMSymbolReference cimSymbolReference = new CIMSymbolReference
            {
                SymbolName = "Symbol_1"
            };
            simpleRenderer.Symbol = cimSymbolReference;
            CIMPolygonSymbol cimPolygonSymbol = new CIMPolygonSymbol();
            cimSymbolReference.Symbol = cimPolygonSymbol;
            List<SymbolLayer> cimFill = GetCIMFill(symbol);
            // GetCIMFill always returns a list, so in practice this only skips empty results, and
            // an unsupported fill type leaves the polygon symbol with no layers.
            if (cimFill != null && cimFill.Count > 0)
            {
                cimPolygonSymbol.SymbolLayers.AddRange(cimFill);
            }
            if (lablingInfo != null)
            {
                adtDrawInfo.DrawingInfo.LabelingInfo = new List<LabelingInfo>();
                adtDrawInfo.DrawingInfo.LabelingInfo.Add(lablingInfo);
            }
            return adtDrawInfo.ToJson();
        }

        /// <summary>
        /// Called for unique-value classes and the default symbol; GetRenderer replaces SymbolName
        /// on class symbols after this returns.
        /// </summary>
        public CIMSymbolReference GetCIMSymbolReference(FSymbol symbol)
        {
            CIMSymbolReference cimSymbolReference = new CIMSymbolReference
            {
                SymbolName = "Symbol_1"
            };
            CIMPolygonSymbol cimPolygonSymbol = new CIMPolygonSymbol();
            cimSymbolReference.Symbol = cimPolygonSymbol;
            List<SymbolLayer> cimFill = GetCIMFill(symbol);
            if (cimFill != null && cimFill.Count > 0)
            {
                cimPolygonSymbol.SymbolLayers.AddRange(cimFill);
            }
            return cimSymbolReference;
        }

        /// <summary>
        /// Turns an outline line symbol into a locked solid stroke. For a CLSymbol, the cap and
        /// join enum names lose their prefix, so a value named esriLCSRound becomes Round, and the
        /// cast to int drops any fraction of the miter limit, e.g. 2.9 becomes 2.
        /// </summary>
        private CIMFilledStroke GetCIMFilledStrokeL(LSymbol symbol)
        {
            CIMFilledStroke cIMFilledStroke = new CIMFilledStroke();
            CIMSolidPattern cimSolidPattern = new CIMSolidPattern();
            cIMFilledStroke.ColorLocked = true;
            if (symbol is CLSymbol)
            {
                CLSymbol cLSymbol = symbol as CLSymbol;
                cIMFilledStroke.CapStyle = cLSymbol.Cap.ToString().Replace("esriLCS", "");
                cIMFilledStroke.JoinStyle = cLSymbol.Join.ToString().Replace("esriLJS", "");
                cIMFilledStroke.MiterLimit = (int)cLSymbol.MiterLimit;
            }
            // A missing outline gets an opaque mid-grey of 110, 110, 110, 255 and keeps the
            // stroke's default width.
            if (symbol == null)
            {
                cimSolidPattern.Color[0] = 110;
                cimSolidPattern.Color[1] = 110;
                cimSolidPattern.Color[2] = 110;
                cimSolidPattern.Color[3] = 255;
            }
            else
            {
                cimSolidPattern.Color = symbol.Color;
                cIMFilledStroke.Width = symbol.Width;
            }
            cIMFilledStroke.Pattern = cimSolidPattern;
            return cIMFilledStroke;
        }

        /// <summary>
        /// Builds the same stroke that GetCIMFilledStrokeL builds for a CLSymbol. It is reached
        /// from GetLineSymbolLayers when the line itself, not an outline, is a CLSymbol.
        /// </summary>
        private CIMFilledStroke GetCIMFilledStrokeCL(CLSymbol symbol)
        {
            CIMFilledStroke cIMFilledStroke = new CIMFilledStroke();
            cIMFilledStroke.ColorLocked = true;
            cIMFilledStroke.CapStyle = symbol.Cap.ToString().Replace("esriLCS", "");
            cIMFilledStroke.JoinStyle = symbol.Join.ToString().Replace("esriLJS", "");
            cIMFilledStroke.MiterLimit = (int)symbol.MiterLimit;
            CIMSolidPattern cimSolidPattern = new CIMSolidPattern();
            if (symbol == null)
            {
                cimSolidPattern.Color[0] = 110;
                cimSolidPattern.Color[1] = 110;
                cimSolidPattern.Color[2] = 110;
                cimSolidPattern.Color[3] = 255;
            }
            else
            {
                cimSolidPattern.Color = symbol.Color;
                cIMFilledStroke.Width = symbol.Width;
            }
            cIMFilledStroke.Pattern = cimSolidPattern;
            return cIMFilledStroke;
        }

        /// <summary>
        /// Builds a stroke holding only a solid colour. Width, cap, join and ColorLocked keep
        /// whatever CIMFilledStroke sets by default.
        /// </summary>
        private CIMFilledStroke GetCIMFilledStroke(int[] color)
        {
            return new CIMFilledStroke
            {
                Pattern = new CIMSolidPattern
                {
                    Color = color
                }
            };
        }

        /// <summary>
        /// Flattens a fill symbol into layers in list order. For a simple, line or picture fill,
        /// the outline stroke comes first, then the fill. A multi-layer fill recurses into its
        /// layers by index, so layer 0's layers come before layer 1's. Any other fill type, or
        /// null, adds nothing.
        /// </summary>
        private List<SymbolLayer> GetCIMFill(FSymbol symbol)
        {
            List<SymbolLayer> list = new List<SymbolLayer>();
            if (symbol is MultiLayerFillSymbol)
            {
                MultiLayerFillSymbol multiLayerFillSymbol = symbol as MultiLayerFillSymbol;
                for (int i = 0; i < multiLayerFillSymbol.LayerCount; i++)
                {
                    List<SymbolLayer> cIMFill = GetCIMFill(multiLayerFillSymbol.GetLayer(i));
                    if (cIMFill != null && cIMFill.Count > 0)
                    {
                        list.AddRange(cIMFill);
                    }
                }
            }
            else if (symbol is SFSymbol)
            {
                list.Add(GetCIMFilledStrokeL(symbol.Outline));
                list.Add(GetCIMFillSFSymbol(symbol as SFSymbol));
            }
            else if (symbol is LineFSymbol)
            {
                list.Add(GetCIMFilledStrokeL(symbol.Outline));
                list.Add(GetCIMFillLineFSymbol(symbol as LineFSymbol));
            }
            else if (symbol is PFSymbol)
            {
                list.Add(GetCIMFilledStrokeL(symbol.Outline));
                list.Add(GetCIMFillPicFSymbol(symbol as PFSymbol));
                // Picture fills get a third layer: a solid fill whose colour is four zeros.
                list.Add(GetCIMPFillSFSymbol());
            }
            return list;
        }

        /// <summary>
        /// Unlike the outline strokes, which set ColorLocked to true, this solid fill sets it to
        /// false and takes its colour straight from the symbol.
        /// </summary>
        private CIMFill GetCIMFillSFSymbol(SFSymbol symbol)
        {
            CIMFill cIMFill = new CIMFill();
            CIMSolidPattern cimSolidPattern = new CIMSolidPattern();
            cimSolidPattern.Color = symbol.Color;
            cIMFill.ColorLocked = false;
            cIMFill.Pattern = cimSolidPattern;
            return cIMFill;
        }

        /// <summary>
        /// Takes no input and returns an unlocked solid fill with a new all-zero four-element
        /// colour.
        /// </summary>
        private CIMFill GetCIMPFillSFSymbol()
        {
            CIMFill cIMFill = new CIMFill();
            CIMSolidPattern cimSolidPattern = new CIMSolidPattern();
            cimSolidPattern.Color = new int[4];
            cIMFill.ColorLocked = false;
            cIMFill.Pattern = cimSolidPattern;
            return cIMFill;
        }

        /// <summary>
        /// The hatch line goes through GetCIMLineSymbol, so a multi-layer or cartographic hatch
        /// line keeps all its layers. Separation and angle pass through unchanged as Separation and
        /// Rotation.
        /// </summary>
        private CIMFill GetCIMFillLineFSymbol(LineFSymbol symbol)
        {
            return new CIMFill
            {
                Pattern = new CIMHatchPattern
                {
                    LineSymbol = GetCIMLineSymbol(symbol.LineSymbol),
                    Separation = symbol.Separation,
                    Rotation = symbol.Angle
                }
            };
        }

        /// <summary>
        /// Embeds the picture as a data URL built from the symbol's content type and base64 text: a
        /// content type of image/bmp gives data:image/bmp;base64, followed by ImageData. Only the
        /// height is taken from the symbol.
        /// </summary>
        private CIMFill GetCIMFillPicFSymbol(PFSymbol symbol)
        {
            return new CIMFill
            {
                Pattern = new CIMTiledPattern
                {
                    Height = symbol.Height,
                    Url = "data:" + symbol.ContentType + ";base64," + symbol.ImageData,
                    ColorSubstitutions = { 
                        new CIMColorSubstitution
                        {
                            // The substitution colour is taken from the outline, when the
                            // picture fill has one; else it stays zeroed.
                            NewColor = symbol.Outline != null ? symbol.Outline.Color : new int[4]
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Line case: a simple renderer whose only symbol comes from
        /// GetCIMSymbolReference(LSymbol), so it is named Symbol_1.
        /// </summary>
        public string GetLineAdvanced(LSymbol symbol, LabelingInfo lablingInfo)
        {
            AdvancedDrawingInfo adtDrawInfo = new AdvancedDrawingInfo();
            SimpleRenderer simpleRenderer = new SimpleRenderer();
            adtDrawInfo.DrawingInfo.Renderer = simpleRenderer;
            simpleRenderer.Symbol = GetCIMSymbolReference(symbol);
            if (lablingInfo != null)
            {
                adtDrawInfo.DrawingInfo.LabelingInfo = new List<LabelingInfo>();
                adtDrawInfo.DrawingInfo.LabelingInfo.Add(lablingInfo);
            }
            return adtDrawInfo.ToJson();
        }

        /// <summary>
        /// Wraps the flattened line layers in a CIM line symbol. An unsupported or null line gives
        /// an empty list and so a line symbol with no layers.
        /// </summary>
        public CIMSymbolReference GetCIMSymbolReference(LSymbol symbol)
        {
            CIMSymbolReference cimSymbolReference = new CIMSymbolReference
            {
                SymbolName = "Symbol_1"
            };
            CIMLineSymbol cIMLineSymbol = new CIMLineSymbol();
            cimSymbolReference.Symbol = cIMLineSymbol;
            List<SymbolLayer> lineSymbolLayers = GetLineSymbolLayers(symbol);
            if (lineSymbolLayers != null && lineSymbolLayers.Count > 0)
            {
                cIMLineSymbol.SymbolLayers.AddRange(lineSymbolLayers);
            }
            return cimSymbolReference;
        }

        /// <summary>
        /// Used for hatch lines inside fills. Unlike GetCIMSymbolReference, it adds no name or
        /// reference wrapper and adds the list without a check, which is safe only because
        /// GetLineSymbolLayers never returns null.
        /// </summary>
        private CIMLineSymbol GetCIMLineSymbol(LSymbol symbol)
        {
            CIMLineSymbol cIMLineSymbol = new CIMLineSymbol();
            cIMLineSymbol.SymbolLayers.AddRange(GetLineSymbolLayers(symbol));
            return cIMLineSymbol;
        }

        /// <summary>
        /// Maps one line symbol to its layers. A simple line gives one stroke, a cartographic line
        /// one stroke with cap and join, and hash and marker lines one placed-point layer each. A
        /// multi-layer line recurses, so nested layers flatten in index order. Any other type, or
        /// null, returns an empty list.
        /// </summary>
        private List<SymbolLayer> GetLineSymbolLayers(LSymbol symbol)
        {
            List<SymbolLayer> list = new List<SymbolLayer>();
            if (symbol is SLSymbol)
            {
                // symbol has static type LSymbol here, so overload resolution picks the LSymbol
                // version of GetCIMFilledStroke, not the int[] one.
                list.Add(GetCIMFilledStroke(symbol));
            }
            else
            {
                if (symbol is CLSymbol)
                {
                    list.Add(GetCIMFilledStrokeCL(symbol as CLSymbol));
                    return list;
                }
                if (symbol is MultiLayerLineSymbol)
                {
                    MultiLayerLineSymbol multiLayerLineSymbol = symbol as MultiLayerLineSymbol;
                    for (int i = 0; i < multiLayerLineSymbol.LayerCount; i++)
                    {
                        List<SymbolLayer> lineSymbolLayers = GetLineSymbolLayers(multiLayerLineSymbol.GetLayer(i));
                        if (lineSymbolLayers != null && lineSymbolLayers.Count > 0)
                        {
                            list.AddRange(lineSymbolLayers);
                        }
                    }
                    return list;
                }
                if (symbol is HashLSymbol)
                {
                    list.Add(GetCIMPlacedPointSymbolsHashLine(symbol as HashLSymbol)); return list;
                }
                if (symbol is MarkLSymbol)
                {
                    list.Add(GetCIMPlacedPointSymbolsMarkerLine(symbol as MarkLSymbol)); return list;
                }
            }
            return list;
        }

        /// <summary>
        /// Forwards to the LSymbol overload of GetCIMFilledStrokeL. The PictureLSymbol overload is
        /// never reached through here, because the argument's static type is LSymbol.
        /// </summary>
        private CIMFilledStroke GetCIMFilledStroke(LSymbol symbol)
        {
            return GetCIMFilledStrokeL(symbol);
        }

        /// <summary>
        /// Hash line: a placed-point layer whose point symbol holds one vector marker. That marker
        /// draws a one-stroke line in the hash symbol's colour. Geometry and frame are new objects
        /// with their types' defaults, and the placement effect repeats markers along the line at
        /// the same size.
        /// </summary>
        private CIMPlacedPointSymbolsHashLine GetCIMPlacedPointSymbolsHashLine(HashLSymbol symbol)
        {
            CIMPlacedPointSymbolsHashLine cIMPlacedPointSymbolsHashLine = new CIMPlacedPointSymbolsHashLine();
            CIMPointSymbol cIMPointSymbol = new CIMPointSymbol();
            CIMVectorMarker cIMVectorMarker = new CIMVectorMarker();
            MarkerGraphicsClass markerGraphicsClass = new MarkerGraphicsClass();
            markerGraphicsClass.Symbol = new CIMLineSymbol
            {
                SymbolLayers = {
                    GetCIMFilledStroke(symbol.Color)
                }
            };
            GeometryClass geometry = new GeometryClass();
            markerGraphicsClass.Geometry = geometry;
            FrameClass frame = new FrameClass();
            cIMVectorMarker.Frame = frame;
            cIMVectorMarker.MarkerGraphics = markerGraphicsClass;
            cIMPointSymbol.SymbolLayers.Add(cIMVectorMarker);
            cIMPlacedPointSymbolsHashLine.PointSymbols = cIMPointSymbol;
            cIMPlacedPointSymbolsHashLine.PointSymbolPlacementEffect = new CIMPointSymbolPlacementAlongLineSameSize();
            return cIMPlacedPointSymbolsHashLine;
        }

        /// <summary>
        /// Marker line: one simple marker sized from the nested marker symbol but filled with the
        /// line's colour, placed along the line at a constant size. symbol.MarkerSymbol must not be
        /// null, since its Size is read directly.
        /// </summary>
        private CIMPlacedPointSymbolsMarkerLine GetCIMPlacedPointSymbolsMarkerLine(MarkLSymbol symbol)
        {
            CIMPlacedPointSymbolsMarkerLine cIMPlacedPointSymbolsMarkerLine = new CIMPlacedPointSymbolsMarkerLine();
            CIMPointSymbol cIMPointSymbol = new CIMPointSymbol();
            CIMSimpleMarker cIMSimpleMarker = new CIMSimpleMarker();
            cIMSimpleMarker.Size = symbol.MarkerSymbol.Size;
            cIMSimpleMarker.FillColor = symbol.Color;
            CIMLineSymbol cIMLineSymbol = new CIMLineSymbol();
            cIMLineSymbol.SymbolLayers.Add(GetCIMFilledStroke(symbol.Color));
            cIMPointSymbol.SymbolLayers.Add(cIMSimpleMarker);
            cIMPlacedPointSymbolsMarkerLine.PointSymbols = cIMPointSymbol;
            cIMPlacedPointSymbolsMarkerLine.PointSymbolPlacementEffect = new CIMPointSymbolPlacementAlongLineSameSize();
            return cIMPlacedPointSymbolsMarkerLine;
        }

        /// <summary>
        /// Stroke for a picture line: the stroke width and the tiled pattern's height both come
        /// from symbol.Width, and the cast to int drops any fraction of the X scale. symbol must
        /// not be null, as its fields are read unconditionally.
        /// </summary>
        private CIMFilledStroke GetCIMFilledStrokeL(PictureLSymbol symbol)
        {
            CIMFilledStroke cIMFilledStroke = new CIMFilledStroke();
            CIMTiledPattern cimTiledPattern = new CIMTiledPattern();
            cIMFilledStroke.ColorLocked = true;
            if (symbol != null)
            {
                PictureLSymbol pictureLSymbol = new PictureLSymbol();
            }
            cimTiledPattern.ScaleX = (int)symbol.XScale;
            cimTiledPattern.Height = symbol.Width;
            cIMFilledStroke.Width = symbol.Width;
            cIMFilledStroke.Pattern = cimTiledPattern;
            return cIMFilledStroke;
        }

        /// <summary>
        /// Marker case: a simple renderer whose only symbol comes from
        /// GetCIMSymbolReference(MSymbol).
        /// </summary>
        public string GetMarkerAdvanced(MSymbol symbol, LabelingInfo lablingInfo)
        {
            AdvancedDrawingInfo adtDrawInfo = new AdvancedDrawingInfo();
            SimpleRenderer simpleRenderer = new SimpleRenderer();
            adtDrawInfo.DrawingInfo.Renderer = simpleRenderer;
            simpleRenderer.Symbol = GetCIMSymbolReference(symbol);
            if (lablingInfo != null)
            {
                adtDrawInfo.DrawingInfo.LabelingInfo = new List<LabelingInfo>();
                adtDrawInfo.DrawingInfo.LabelingInfo.Add(lablingInfo);
            }
            return adtDrawInfo.ToJson();
        }

        /// <summary>
        /// After the layers are added, every point symbol gets a new default anchor in point units,
        /// a four-zero halo colour and an X scale of 1, whatever the marker kind.
        /// </summary>
        public CIMSymbolReference GetCIMSymbolReference(MSymbol symbol)
        {
            CIMSymbolReference cimSymbolReference = new CIMSymbolReference
            {
                SymbolName = "Symbol_1"
            };
            CIMPointSymbol cIMPointSymbol = new CIMPointSymbol();
            cimSymbolReference.Symbol = cIMPointSymbol;
            List<SymbolLayer> cIMPoint = GetCIMPoint(symbol);
            if (cIMPoint != null && cIMPoint.Count > 0)
            {
                cIMPointSymbol.SymbolLayers.AddRange(cIMPoint);
            }
            cIMPointSymbol.AnchorPoint = new AnchorPointClass();
            cIMPointSymbol.AnchorPointUnits = "Points";
            cIMPointSymbol.HaloColor = new int[4];
            cIMPointSymbol.ScaleX = 1;
            return cimSymbolReference;
        }

        /// <summary>
        /// Flattens a marker symbol. A multi-layer marker recurses in index order. SMarkerSymbol,
        /// PMarkSymbol, AMarkSymbol and CMarkerSymbol each add one layer. Other types, or null, add
        /// nothing.
        /// </summary>
        private List<SymbolLayer> GetCIMPoint(MSymbol symbol)
        {
            List<SymbolLayer> list = new List<SymbolLayer>();
            if (symbol is MultiLayerMarkerSymbol)
            {
                MultiLayerMarkerSymbol multiLayerMarkerSymbol = symbol as MultiLayerMarkerSymbol;
                for (int i = 0; i < multiLayerMarkerSymbol.LayerCount; i++)
                {
                    List<SymbolLayer> cIMPoint = GetCIMPoint(multiLayerMarkerSymbol.GetLayer(i));
                    if (cIMPoint != null && cIMPoint.Count > 0)
                    {
                        list.AddRange(cIMPoint);
                    }
                }
            }
            else if (symbol is SMarkerSymbol)
            {
                list.Add(GetCIMSimpleMarker(symbol as SMarkerSymbol));
            }
            else if (symbol is PMarkSymbol)
            {
                list.Add(GetPictureMarker(symbol as PMarkSymbol));
            }
            else if (symbol is AMarkSymbol)
            {
                // AMarkSymbol and CMarkerSymbol both go through GetVectorMarker, which gives them
                // the same settings.
                list.Add(GetVectorMarker(symbol));
            }
            else if (symbol is CMarkerSymbol)
            {
                list.Add(GetVectorMarker(symbol));
            }
            return list;
        }

        /// <summary>
        /// Size and fill colour come from the symbol. Outline width and colour are copied only when
        /// an outline exists; otherwise they keep the marker's defaults.
        /// </summary>
        private CIMSimpleMarker GetCIMSimpleMarker(SMarkerSymbol symbol)
        {
            CIMSimpleMarker cIMSimpleMarker = new CIMSimpleMarker();
            cIMSimpleMarker.AnchorPoint = new AnchorPointClass();
            cIMSimpleMarker.AnchorPointUnits = "Points";
            cIMSimpleMarker.Size = symbol.Size;
            cIMSimpleMarker.DominantSizeAxis3D = "Z";
            cIMSimpleMarker.Enable = true;
            cIMSimpleMarker.FillColor = symbol.Color;
            if (symbol.outline != null)
            {
                cIMSimpleMarker.OutlineWidth = symbol.outline.Width;
                cIMSimpleMarker.OutlineColor = symbol.outline.Color;
            }
            return cIMSimpleMarker;
        }

        /// <summary>
        /// Both handled kinds get identical settings: relative anchor units, locked colour, Z as
        /// the dominant 3D axis, enabled, and the symbol's size. Any other MSymbol gets a bare
        /// marker. No marker graphics are attached, so size is the only value taken from the
        /// source.
        /// </summary>
        private CIMVectorMarker GetVectorMarker(MSymbol symbol)
        {
            CIMVectorMarker cIMVectorMarker = new CIMVectorMarker();
            if (symbol is AMarkSymbol)
            {
                cIMVectorMarker.AnchorPointUnits = "Relative";
                cIMVectorMarker.ColorLocked = true;
                cIMVectorMarker.DominantSizeAxis3D = "Z";
                cIMVectorMarker.Enable = true;
                cIMVectorMarker.Size = symbol.Size;
            }
            else if (symbol is CMarkerSymbol)
            {
                cIMVectorMarker.AnchorPointUnits = "Relative";
                cIMVectorMarker.ColorLocked = true;
                cIMVectorMarker.DominantSizeAxis3D = "Z";
                cIMVectorMarker.Enable = true;
                cIMVectorMarker.Size = symbol.Size;
            }
            return cIMVectorMarker;
        }

        /// <summary>
        /// The data URL always declares image/png, while picture fills take the type from the
        /// symbol's ContentType.
        /// </summary>
        private CIMPictureMarker GetPictureMarker(PMarkSymbol symbol)
        {
            return new CIMPictureMarker
            {
                Size = symbol.Size,
                Url = "data:image/png;base64," + symbol.ImageData
            };
        }
    }
}
