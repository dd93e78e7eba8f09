/*
 * Holds a list of coordinate pairs and a spatial reference. A new instance carries the points
 * (0.5, 0) and (-0.5, 0), a horizontal segment of length 1 centred on the origin, and a fresh
 * SpatialReference.
 */
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class GeometryClass
    {
        /// <summary>
        /// 图形点信息
        /// </summary>
        public List<double[]> Paths { get; set; }

        /// <summary>
        /// 空间参考
        /// </summary>
        public SpatialReference spatialReference { get; set; }

        public GeometryClass()
        {
            List<double[]> pointList = new List<double[]>();
            pointList.Add(new double[] { 0.5, 0 });
            pointList.Add(new double[] { -0.5, 0 });
            Paths = pointList;
            spatialReference = new SpatialReference();
        }
    }
}
