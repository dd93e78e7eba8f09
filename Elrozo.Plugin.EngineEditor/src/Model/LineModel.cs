/*
 * Keeps a polyline being drawn in step with graphics in an ArcGIS active view: one marker element
 * per vertex, one line element once two vertices exist, and a line-move feedback for
 * rubber-banding. Callers change the vertices in Line and then call DrawLine for the end vertex or
 * RefreshPoint for a given index. Both compare the number of marker elements with the vertex count
 * to decide whether to add, remove or move a marker, then partially refresh the graphics phase
 * around the changed vertices. Init creates Line and the feedback and must run before drawing.
 * Dissvoe releases both and clears the graphics, and Reset runs Dissvoe and then Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.SystemUI;

namespace Elrozo.Plugin.EngineEditor.Model
{
    /// <summary>
    /// Holds a line being drawn, one marker element per vertex and the line element itself.
    /// </summary>
    public class LineModel
    {
        /// <summary>
        /// Both symbols start red with the given style and width. They are separate objects, so the
        /// follow-line symbol can be changed without touching the drawn line. Line is not created
        /// here: RefreshPoint reads Line.PointCount, so Init has to run first.
        /// </summary>
        public LineModel(IActiveView activeView, esriSimpleLineStyle style, double width)
        {
            ActiveView = activeView;
            PointElements = new List<IElement>();
            LineSymbol = new SimpleLineSymbolClass { Style = style, Width = width, Color = new RgbColorClass { Red = 255 } };
            FollowLineSymbol = new SimpleLineSymbolClass { Style = style, Width = width, Color = new RgbColorClass { Red = 255 } };
        }

        public IPointCollection Line { get; set; }
        public IElement LineElement { get; set; }
        /// <summary>
        /// Marker elements in vertex order. DrawLine and RefreshPoint compare its Count with
        /// Line.PointCount to tell whether a vertex was added, removed or moved.
        /// </summary>
        public List<IElement> PointElements;
        public ILineMovePointFeedback FollowLine { get; set; }
        public IElement FollowLineElement { get; set; }
        public double Scale { get; set; }
        public ILineSymbol LineSymbol { get; private set; }
        /// <summary>
        /// Read only when a marker is added in DrawLine, where it picks that marker's colour.
        /// </summary>
        public bool IsAutoTrackPoint { get; set; }
        public ILineSymbol FollowLineSymbol { get; private set; }

        IActiveView ActiveView { get; set; }

        /// <summary>
        /// Each call starts a fresh empty polyline and a new feedback on the screen display, so any
        /// vertices held before are dropped.
        /// </summary>
        public void Init()
        {
            this.Line = new PolylineClass();
            ActiveView.ScreenDisplay.SetSymbol(this.FollowLineSymbol as ISymbol);
            LineMovePointFeedbackClass lmpf = new LineMovePointFeedbackClass();
            lmpf.Symbol = this.FollowLineSymbol as ISymbol;
            lmpf.Display = ActiveView.ScreenDisplay;
            this.FollowLine = lmpf;
            // Setting the symbol's raster op to NotXOrPen makes the feedback drawn twice in the
            // same place restore the original pixels, so a rubber-band line can be erased by
            // redrawing it.
            this.FollowLine.Symbol.ROP2 = esriRasterOpCode.esriROPNotXOrPen;

        }
        public void SetLineSymbol(ILineSymbol pSymbol)
        {

            this.LineSymbol = pSymbol;
        }
        public void SetFollowLineSymbol(ILineSymbol pSymbol)
        {
            this.FollowLineSymbol = pSymbol;
        }
        /// <summary>
        /// A pIndex of -1 means the end vertex. When Line is null or has no points, the first
        /// branch clears every element in the view's graphics container, not only this model's, and
        /// forgets all markers and the line element.
        /// </summary>
        public void DrawLine(int pIndex = -1)
        {
            if (this.Line == null || this.Line.PointCount == 0)
            {
                this.ActiveView.GraphicsContainer.DeleteAllElements();
                this.ActiveView.Refresh();
                PointElements.Clear();
                this.LineElement = null;
                this.FollowLineElement = null;
            }
            else
            {
                // More markers than vertices means a vertex was removed. The marker at pIndex, by
                // default the last one, is deleted only if it no longer sits on the line's end
                // point. Example: with 3 markers and 2 vertices, index 2 is checked against
                // ToPoint.
                if (PointElements.Count > this.Line.PointCount)
                {
                    if (pIndex == -1)
                    {
                        pIndex = PointElements.Count - 1;
                    }
                    IPoint pPnt = (IPoint)PointElements[pIndex].Geometry;
                    IPoint pToPoint = ((IPolyline)this.Line).ToPoint;
                    if (pPnt.X != pToPoint.X || pPnt.Y != pToPoint.Y)
                    {
                        IElement pDeleteElement = PointElements[pIndex];
                        this.ActiveView.GraphicsContainer.DeleteElement(pDeleteElement);
                        this.PointElements.Remove(pDeleteElement);
                        pDeleteElement = null;
                    }
                }
                else if (PointElements.Count < this.Line.PointCount)
                {
                    // Fewer markers than vertices means a vertex was added. The new marker is
                    // always placed at the line's end point, but it is inserted into the list at
                    // pIndex, which defaults to Count and so appends.
                    if (pIndex == -1)
                    {
                        pIndex = PointElements.Count;
                    }
                    IPoint tmpPoint = (this.Line as IPolyline).ToPoint;
                    IMarkerElement markerElement = new MarkerElementClass();
                    IRgbColor tmpRgb = new RgbColorClass();
                    // Auto-tracked points get a purple-blue marker and others a yellow one, both
                    // size 5. The flag is read only at the moment the marker is created.
                    if (this.IsAutoTrackPoint)
                    {
                        tmpRgb.Red = 100;
                        tmpRgb.Green = 0;
                        tmpRgb.Blue = 255;
                    }
                    else
                    {
                        tmpRgb.Red = 255;
                        tmpRgb.Green = 255;
                        tmpRgb.Blue = 0;
                    }
                    IMarkerSymbol pMarkerSymbol = new SimpleMarkerSymbolClass();
                    pMarkerSymbol.Color = tmpRgb;
                    pMarkerSymbol.Size = 5;
                    markerElement.Symbol = pMarkerSymbol;
                    (markerElement as IElement).Geometry = tmpPoint as IGeometry;
                    // The element is added to the container with z-order 0. PointElements keeps
                    // the same element so that later calls can move or delete it.
                    this.ActiveView.GraphicsContainer.AddElement(markerElement as IElement, 0);
                    PointElements.Insert(pIndex, markerElement as IElement);
                }
                else
                {
                    // Equal counts means the end vertex was moved. The marker at pIndex, by
                    // default the last, is set to the line's end point whatever index was passed.
                    if (pIndex == -1)
                    {
                        pIndex = PointElements.Count - 1;
                    }
                    IPoint pPoint = (this.Line as IPolyline).ToPoint;
                    IElement pPointElement = PointElements[pIndex];
                    pPointElement.Geometry = pPoint as IGeometry;
                }
                // The line element is created only once the line has two vertices and is removed
                // again if it drops below two. Otherwise its geometry is reassigned so the view
                // redraws the current polyline.
                if (this.LineElement == null)
                {
                    if (this.Line.PointCount >= 2)
                    {
                        ILineElement lineElement = new LineElementClass();
                        lineElement.Symbol = this.LineSymbol;
                        this.LineElement = lineElement as IElement;
                        this.LineElement.Geometry = this.Line as IGeometry;
                        this.ActiveView.GraphicsContainer.AddElement(this.LineElement, 0);
                    }


                }
                else
                {
                    if (this.Line.PointCount < 2)
                    {
                        this.ActiveView.GraphicsContainer.DeleteElement(this.LineElement);
                        this.LineElement = null;
                    }
                    else
                    {
                        this.LineElement.Geometry = this.Line as IGeometry;
                    }

                }

                DrawFollowLine();
                // Only the last segment is redrawn: the temporary polyline holds the last two
                // vertices. With a single vertex it holds one point, the test below fails and no
                // partial refresh happens.
                IPointCollection buffPtCollext = new PolylineClass();
                if (this.Line.PointCount > 1) buffPtCollext.AddPoint(this.Line.get_Point(this.Line.PointCount - 2), Type.Missing, Type.Missing);
                buffPtCollext.AddPoint(this.Line.get_Point(this.Line.PointCount - 1),  Type.Missing, Type.Missing);
                if (buffPtCollext.PointCount > 1)
                {
                    if ((buffPtCollext as IGeometry).IsEmpty) return;
                    ITopologicalOperator contopological = buffPtCollext as ITopologicalOperator;
                    if (contopological != null)
                    {
                        // Simplify normalises the two-point geometry before its envelope is used
                        // as the area to refresh in the graphics phase.
                        contopological.Simplify();
                        this.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null,(buffPtCollext as IGeometry).Envelope);
                    }
                }
            }
        }
        public void DrawFollowLine()
        {

        }

        /// <summary>
        /// Calls DrawLine with the given index first, then applies the same count comparison again.
        /// When the counts match, it moves the marker at that index to the vertex at that index
        /// rather than to the end point. Indexes at or beyond PointCount do nothing.
        /// </summary>
        public void RefreshPoint(int pPointIndex)
        {
            if (this.Line.PointCount > pPointIndex)
            {
                DrawLine(pPointIndex);
                if (PointElements.Count > this.Line.PointCount)
                {
                    IPoint pPnt = (IPoint)PointElements[PointElements.Count - 1].Geometry;
                    IPoint pToPoint = ((IPolyline)this.Line).ToPoint;
                    if (pPnt.X != pToPoint.X || pPnt.Y != pToPoint.Y)
                    {
                        IElement pDeleteElement = PointElements[pPointIndex];
                        this.ActiveView.GraphicsContainer.DeleteElement(pDeleteElement);
                        this.PointElements.Remove(pDeleteElement);
                        pDeleteElement = null;
                    }
                }
                else if (PointElements.Count < this.Line.PointCount)
                {
                    IPoint pPoint = (this.Line as IPolyline).ToPoint;
                    IMarkerElement pMarkerElement = new MarkerElementClass();
                    IRgbColor pRgb = new RgbColorClass();
                    pRgb.Red = 255; pRgb.Green = 255; pRgb.Blue = 0;
                    IMarkerSymbol pMarkerSymbol = new SimpleMarkerSymbolClass();
                    pMarkerSymbol.Color = pRgb;
                    pMarkerSymbol.Size = 5;
                    pMarkerElement.Symbol = pMarkerSymbol;
                    (pMarkerElement as IElement).Geometry = pPoint as IGeometry;
                    this.ActiveView.GraphicsContainer.AddElement(pMarkerElement as IElement, 0);
                    PointElements.Insert(pPointIndex, pMarkerElement as IElement);

                }
                else if (pPointIndex > -1)
                {
                    {
                        IPoint pPoint = Line.get_Point(pPointIndex);
                        IElement pPointElement = PointElements[pPointIndex];
                        pPointElement.Geometry = pPoint as IGeometry;
                    }
                }
                // The refresh area is the previous, current and next vertex, buffered by 10 in the
                // line's coordinate units. Example: index 2 of a 5-vertex line uses vertices 1, 2
                // and 3; index 0 uses vertices 0 and 1.
                IPointCollection buffPtCollext = new PolylineClass();
                int tmpParam = pPointIndex - 1;
                if (tmpParam >= 0) buffPtCollext.AddPoint(this.Line.get_Point(tmpParam), Type.Missing, Type.Missing);
                tmpParam = pPointIndex;
                if (tmpParam >= 0) buffPtCollext.AddPoint(this.Line.get_Point(tmpParam), Type.Missing, Type.Missing);
                tmpParam = pPointIndex+1 ;
                if (tmpParam< Line.PointCount) buffPtCollext.AddPoint(this.Line.get_Point(tmpParam), Type.Missing, Type.Missing);
                if (buffPtCollext.PointCount > 1)
                {
                    ITopologicalOperator contopological = buffPtCollext as ITopologicalOperator;
                    if (contopological != null)
                    {
                        IGeometry geometry = contopological.Buffer(10);
                        this.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null,geometry.Envelope);
                    }
                }
            }
        }
        /// <summary>
        /// Releases the COM objects behind Line and FollowLine and nulls them. DrawLine then takes
        /// its empty branch, which deletes all graphics elements and clears the markers, before the
        /// whole extent's graphics phase is refreshed.
        /// </summary>
        public void Dissvoe()
        {
            
            if (this.Line != null)
            {
                ComReleaser.ReleaseCOMObject(Line);
                this.Line = null;
            }
            if (this.FollowLine != null)
            {
                ComReleaser.ReleaseCOMObject(FollowLine);
                this.FollowLine = null;
            }
            DrawLine(); this.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, this.ActiveView.Extent);
               
               
        }
        /// <summary>
        /// Leaves the model as a newly initialised one, with an empty line and a new feedback,
        /// ready for a new drawing.
        /// </summary>
        public void Reset()
        {
            Dissvoe();
            Init();
        }
    }
}
