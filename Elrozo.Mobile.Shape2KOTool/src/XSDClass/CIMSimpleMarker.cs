/*
 * Simple marker symbol with anchor, fill and outline settings. The constructor gives a usable
 * default: enabled, size 8 with anchor units in points, Z as the dominant 3D axis, and a circle
 * with zero outline width.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 简单监视点key:type=CIMMarker
    /// </summary>
    public class CIMSimpleMarker:CIMMarker
    {
        /// <summary>
        /// 锚点
        /// </summary>
        public AnchorPointClass AnchorPoint { get; set; }
        /// <summary>
        /// 填充颜色
        /// </summary>
        public int[] FillColor { get; set; }
        /// <summary>
        /// 边框宽度
        /// </summary>
        public double OutlineWidth { get; set; }
        /// <summary>
        /// 边框颜色
        /// </summary>
        public int[] OutlineColor { get; set; }
        /// <summary>
        /// Circle， //似乎只支持这一个    
        /// </summary>
        public string SimpleMarkerType { get; set; }
        public CIMSimpleMarker()
        {
            Type = "CIMSimpleMarker";
            Enable = true;
            ColorLocked = false;
            AnchorPoint = new AnchorPointClass();
            AnchorPointUnits = "Points";
            Size = 8;
            DominantSizeAxis3D = "Z";
            OutlineWidth = 0;
            // new int[4] is all zeros, which in the RGBA layout that GetColorFromInt4Color reads
            // means black with alpha 0.
            OutlineColor = new int[4];
            // FillColor is not set here, so it stays null until assigned; GetColorFromInt4Color
            // turns a null array into Black.
            SimpleMarkerType = "Circle";
        }
    }
}
