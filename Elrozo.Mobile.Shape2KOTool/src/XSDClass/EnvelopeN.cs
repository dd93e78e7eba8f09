/*
 * Describes a rectangular extent by its four bounds and a spatial reference, and merges two
 * extents with Union. Union treats NaN as a missing bound and takes the other extent's value in
 * its place, so NaN survives only when both sides lack that bound.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class EnvelopeN
    {
        public double XMin { get; set; }

        public double YMin { get; set; }

        public double XMax { get; set; }

        public double YMax { get; set; }

        public ProjectedCoordinateSystem SpatialReference { get; set; }

        public EnvelopeN()
        {
            SpatialReference = new ProjectedCoordinateSystem();
        }

        /// <summary>
        /// 计算两个范围的并
        /// </summary>
        /// <param name="extent"></param>
        /// <returns></returns>
        public EnvelopeN Union(XSDClass.EnvelopeN extent)
        {
            // The result gets its own new spatial reference; neither input's SpatialReference is
            // copied.
            EnvelopeN munion = new EnvelopeN();
            if (extent == null)
            {
                // With a null argument the union is taken with this extent itself, which gives a
                // copy of its bounds.
                extent = this;
            }

            // Bounds left at the default 0, not NaN, take part in the comparisons. For example,
            // merging a new EnvelopeN with one spanning X 5 to 10 yields XMin 0 and XMax 10.
            if (double.IsNaN(XMin))
            {
                munion.XMin = extent.XMin;
            }
            else if (double.IsNaN(extent.XMin))
            {
                munion.XMin = XMin;
            }
            else
            {
                // When both bounds are present the smaller minimum wins, so 3 and 7 give 3; the
                // maxima below take the larger value in the same way.
                munion.XMin = Math.Min(extent.XMin, XMin);
            }
            if (double.IsNaN(XMax))
            {
                munion.XMax = extent.XMax;
            }
            else if (double.IsNaN(extent.XMax))
            {
                munion.XMax = XMax;
            }
            else
            {
                munion.XMax = Math.Max(extent.XMax, XMax);
            }
            if (double.IsNaN(YMin))
            {
                munion.YMin = extent.YMin;
            }
            else if (double.IsNaN(extent.YMin))
            {
                munion.YMin = YMin;
            }
            else
            {
                munion.YMin = Math.Min(extent.YMin, YMin);
            }
            if (double.IsNaN(YMax))
            {
                munion.YMax = extent.YMax;
            }
            else if (double.IsNaN(extent.YMax))
            {
                munion.YMax = YMax;
            }
            else
            {
                munion.YMax = Math.Max(extent.YMax, YMax);
            }

            return munion;
        }

    }
}
