/*
 * Describes a feature template with a name, a description, prototype attributes and a drawing
 * tool. The defaults are empty text and the esriFeatureEditToolPolygon tool.
 */
namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    public class Template
    {
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 属性
        /// </summary>
        public Prototype Prototype { get; set; }

        public string DrawingTool { get; set; }

        public Template()
        {
            Name = "";
            Description = "";
            Prototype = new Prototype();
            DrawingTool = "esriFeatureEditToolPolygon";
        }

        /// <summary>
        /// 设置属性值
        /// </summary>
        /// <param name="attName"></param>
        /// <param name="value"></param>
        public void SetAttributeValue(string attName, object value)
        {
            // Updates only a key that is already present; an unknown attName is ignored without
            // error, so on a new Template with an empty Prototype nothing changes. A null attName
            // makes ContainsKey throw ArgumentNullException.
            if (Prototype.Attributes.ContainsKey(attName))
            {
                Prototype.Attributes[attName] = value;
            }
        }
    }
}
