/*
 * Holds attribute values by name in a dictionary that starts empty and accepts any object as a
 * value.
 */
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class Prototype
    {
        public Dictionary<string, object> Attributes { get; set; }

        public Prototype()
        {
            Attributes = new Dictionary<string, object>();
        }
    }
}
