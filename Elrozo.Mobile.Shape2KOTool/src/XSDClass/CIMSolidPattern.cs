/*
 * Solid colour pattern; the constructor sets the Type tag and a four-element RGBA colour array
 * that starts as all zeros.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// 纯色图案
    /// </summary>
    public class CIMSolidPattern:CIMPattern
    {
        /// <summary>
        /// 颜色
        /// </summary>
        public int[] Color { get; set; }
        public CIMSolidPattern()
        {
            Type = "CIMSolidPattern";
            Color = new int[4];
        }
    }
}
