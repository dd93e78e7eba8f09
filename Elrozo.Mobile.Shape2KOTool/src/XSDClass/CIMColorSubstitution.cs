/*
 * Color substitution entry whose constructor tags it "CIMColorSubstitution" and allocates
 * zero-filled four-element OldColor and NewColor arrays.
 */
using System;


namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMColorSubstitution : ColorSubstitution
    {
        public int[] OldColor { get; set; }
        public int[] NewColor { get; set; }

        public CIMColorSubstitution()
            : base()
        {
            this.Type = "CIMColorSubstitution";
            this.OldColor = new int[4];
            this.NewColor = new int[4];
        }
    }
}
