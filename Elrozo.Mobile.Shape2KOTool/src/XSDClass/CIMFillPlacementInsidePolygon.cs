/*
 * Inside-polygon fill placement whose constructor sets every property: the Type tag, clipping at
 * the boundary, a fixed grid, seed 918, standard deviations of 6 on both axes and steps of 12 on
 * both axes.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMFillPlacementInsidePolygon : CIMFillPlacement
    {
        public string Clipping { get; set; }
        public string GridType { get; set; }
        public int Seed { get; set; }
        public double StdDeviationX { get; set; }
        public double StdDeviationY { get; set; }
        public double StepX { get; set; }
        public double StepY { get; set; }
        public CIMFillPlacementInsidePolygon()
        {
            this.Type = "CIMFillPlacementInsidePolygon";
            this.Clipping = "ClipAtBoundary";
            this.GridType = "Fixed";
            this.Seed = 918;
            this.StdDeviationX = 6;
            this.StdDeviationY = 6;
            this.StepX = 12;
            this.StepY = 12;
        }
    }
}
