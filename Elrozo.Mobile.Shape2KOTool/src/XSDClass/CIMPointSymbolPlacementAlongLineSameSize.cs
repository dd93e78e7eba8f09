/*
 * Describes point symbols placed at equal spacing along a line, with the placement settings held
 * as plain properties. The constructor fills in the Type tag and working defaults: markers follow
 * the line angle, control points and endings are unconstrained, the offset along the line is 1.5,
 * and the placement template has one element, 2.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 如果要监视点跨线平均分布
    /// </summary>
    public class CIMPointSymbolPlacementAlongLineSameSize : TypeObject
    {
        /// <summary>
        /// 如果为false，监视点跨线画线将默认为地图上北，当为true的时候将会跟随
        /// </summary>
        public bool AngleToLine { get; set; }
        /// <summary>
        /// 控制端点位置，NoConstraint:无约束，SingleLineCenter：
        /// </summary>
        public string ControlPointPlacement { get; set; }
        /// <summary>
        /// Points,NoConstraint,Closed,
        /// </summary>
        public string Endings { get; set; }
        /// <summary>
        /// 沿线偏移地理单位
        /// </summary>
        public double OffsetAlongLine { get; set; }
        /// <summary>
        /// 没有作用的数组
        /// </summary>
        public int[] PlacementTemplate { get; set; }
        public CIMPointSymbolPlacementAlongLineSameSize()
        {
            // The Type string carries the class name in the Type field inherited from TypeObject,
            // as every CIM class here does in its constructor.
            Type = "CIMPointSymbolPlacementAlongLineSameSize";
            AngleToLine = true;
            ControlPointPlacement = "NoConstraint";
            Endings = "NoConstraint";
            OffsetAlongLine = 1.5;
            PlacementTemplate = new int[] { 2 };
        }
    }
}
