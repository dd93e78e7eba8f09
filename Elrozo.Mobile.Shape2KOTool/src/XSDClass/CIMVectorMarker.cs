/*
 * Vector marker built from a frame and marker graphics. The constructor enables it, uses relative
 * anchor units and Z as the dominant 3D axis, and leaves the frame, the graphics and the rotation
 * unset.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 矢量监视点
    /// </summary>
    public class CIMVectorMarker:CIMMarker
    {
        public FrameClass Frame { get; set; }
        /// <summary>
        /// 显示点所有的，point，path,polygon
        /// </summary>
        public MarkerGraphicsClass MarkerGraphics { get; set; }
        /// <summary>
        /// 监视点旋转，需要计算，使用弧度
        /// </summary>
        public int Rotation { get; set; }
        public CIMVectorMarker()
        {
            Type = "CIMVectorMarker";
            Enable = true;
            ColorLocked = false;
            AnchorPointUnits = "Relative";
            DominantSizeAxis3D = "Z";
        }
    }
}
