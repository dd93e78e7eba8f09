/*
 * Picture marker whose constructor sets the Type tag, enables the layer with its color unlocked,
 * and sets relative anchor units, axis "Z", draft texture filtering, an inverted backface texture
 * and horizontal scale 1. Url stays null, Size stays 0, and ColorSubstitutions holds one object
 * rather than a list.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMPictureMarker : CIMMarker
    {
        public string Url { get; set; }
        public string TextureFilter { get; set; }
        public int ScaleX { get; set; }
        public bool InvertBackfaceTexture { get; set; }
        public CIMColorSubstitution ColorSubstitutions { get; set; }
        public CIMPictureMarker()
            : base()
        {
            this.Type = "CIMPictureMarker";
            this.Enable = true;
            this.ColorLocked = false;
            this.AnchorPointUnits = "Relative";
            this.DominantSizeAxis3D = "Z";
            this.ColorSubstitutions = new CIMColorSubstitution();
            this.TextureFilter = "Draft";
            this.InvertBackfaceTexture = true;
            this.ScaleX = 1;
        }
    }
}
