/*
 * Fill symbol layer tagged "CIMFill"; the constructor enables it and locks its color, while
 * Pattern starts null.
 */
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class CIMFill : SymbolLayer
    {
        public bool Enable { get; set; }
        public bool ColorLocked { get; set; }
        public CIMPattern Pattern { get; set; }
        public CIMFill()
        {
            this.Type = "CIMFill";
            this.Enable = true;
            this.ColorLocked = true;
        }
    }
}
