/*
 * Groups a renderer, a transparency value and labeling entries; a new instance starts with a
 * SimpleRenderer, an empty labeling list and Transparency 0.
 */
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class DrawingInfo
    {
        public Renderer Renderer { get; set; }

        public int Transparency { get; set; }
        public List<LabelingInfo> LabelingInfo { get; set; }

        public DrawingInfo()
        {
            Renderer = new SimpleRenderer();
            LabelingInfo = new List<LabelingInfo>();
        }
    }
}
