/*
 * Stroke layer built on CIMFill. The base constructor runs first, then Type is overwritten with
 * "CIMFilledStroke", while ColorLocked stays true from the base. Defaults add round caps and
 * joins, centered alignment, width 0.4 and miter limit 10.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMFilledStroke : CIMFill
    {
        public string CapStyle { get; set; }
        public double Width { get; set; }
        public string LineStyle3D { get; set; }
        public string Alignment { get; set; }
        public string JoinStyle { get; set; }
        public int MiterLimit { get; set; }
        public bool PatternFollowsStroke { get; set; }

        public CIMFilledStroke()
            : base()
        {
            this.Type = "CIMFilledStroke";
            this.Enable = true;
            this.CapStyle = "Round";
            this.LineStyle3D = "Strip";
            this.Alignment = "Center";
            this.JoinStyle = "Round";
            this.Width = 0.4;
            this.MiterLimit = 10;
            this.PatternFollowsStroke = true;
        }
    }
}
