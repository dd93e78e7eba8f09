/*
 * Wraps a PropertySetProperty list that starts empty; XSITypeDic in DEFeatureClassInfo annotates
 * its PropertyArray element.
 */
using System.Collections.Generic;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class PropertySet
    {
        public List<PropertySetProperty> PropertyArray { get; set; }

        public PropertySet()
        {
            PropertyArray = new List<PropertySetProperty>();
        }
    }
}
