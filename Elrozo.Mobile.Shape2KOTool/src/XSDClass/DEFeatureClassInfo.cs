/*
 * Holds the XML-serializable description of a feature class and converts it to and from XML text.
 * The constructor fills defaults for a polygon simple feature class with OBJECTID and Shape
 * fields, and gives every reference-typed property a non-null value. FromXml strips xsi:type
 * attributes from the input and then passes the text to CommonMethod.DeSerializerFromXml. ToXml
 * goes the other way: it serializes through CommonMethod.SerializerToXmlNoHeder, then adds an
 * xsi:type attribute to each element whose name is a key of XSITypeDic. That dictionary must
 * therefore list every element that needs a type annotation.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    [System.Serializable]
    [XmlRoot]
    public class DEFeatureClassInfo
    {
        public string CatalogPath { get; set; }
        public string Name { get; set; }
        public bool ChildrenExpanded { get; set; }
        public esriDatasetType DatasetType { get; set; }
        public int DSID { get; set; }
        public bool Versioned { get; set; }
        public bool CanVersion { get; set; }
        public string ConfigurationKeyword { get; set; }
        public string RequiredGeodatabaseClientVersion { get; set; }
        public bool HasOID { get; set; }
        public string OIDFieldName { get; set; }
        public List<GPFieldInfoEx> GPFieldInfoExs { get; set; }
        public string CLSID { get; set; }
        public string EXTCLSID { get; set; }
        public Names RelationshipClassNames { get; set; }
        public string AliasName { get; set; }
        public string ModelName { get; set; }
        public bool HasGlobalID { get; set; }
        public string GlobalIDFieldName { get; set; }
        public string RasterFieldName { get; set; }
        public PropertySet ExtensionProperties { get; set; }
        public List<ControllerMembership> ControllerMemberships { get; set; }
        public bool EditorTrackingEnabled { get; set; }
        public string CreatorFieldName { get; set; }
        public string CreatedAtFieldName { get; set; }
        public string EditorFieldName { get; set; }
        public string EditedAtFieldName { get; set; }
        public bool IsTimeInUTC { get; set; }
        public esriFeatureType FeatureType { get; set; }
        public esriGeometryType ShapeType { get; set; }
        public string ShapeFieldName { get; set; }
        public bool HasM { get; set; }
        public bool HasZ { get; set; }
        public bool HasSpatialIndex { get; set; }
        public string AreaFieldName { get; set; }
        public string LengthFieldName { get; set; }
        public EnvelopeN Extent { get; set; }
        public ProjectedCoordinateSystem SpatialReference { get; set; }
        public bool ChangeTracked { get; set; }
        public bool FieldFilteringEnabled { get; set; }
        public Names FilteredFieldNames { get; set; }

        /// <summary>
        /// Boolean properties not set here, such as HasM, HasZ and Versioned, start false.
        /// </summary>
        public DEFeatureClassInfo()
        {
            HasSpatialIndex = true;
            IsTimeInUTC = true;
            HasOID = true;
            CanVersion = true;
            CatalogPath = "";
            Name = "";
            AreaFieldName = "";
            ConfigurationKeyword = "";
            DSID = 5;
            RequiredGeodatabaseClientVersion = "10.0";
            OIDFieldName = "OBJECTID";
            // The class identifier of a simple feature, which the rows of a feature class are.
            CLSID = "{52353152-891A-11D0-BEC6-00805F7C4268}";
            EXTCLSID = "";
            GlobalIDFieldName = "";
            RasterFieldName = "";
            CreatorFieldName = "";
            CreatedAtFieldName = "";
            EditorFieldName = "";
            EditedAtFieldName = "";
            ShapeFieldName = "Shape";
            // Replaces the empty value assigned earlier. These strings name Shape literally and do
            // not follow later changes to ShapeFieldName.
            AreaFieldName = "st_area(Shape)";
            LengthFieldName = "st_perimeter(Shape)";
            AliasName = "";
            ModelName = "";
            DatasetType = esriDatasetType.esriDTFeatureClass;
            FeatureType = esriFeatureType.esriFTSimple;
            ShapeType = esriGeometryType.esriGeometryPolygon;
            Extent = new EnvelopeN();
            FilteredFieldNames = new Names();
            RelationshipClassNames = new Names();
            ExtensionProperties = new PropertySet();
            ControllerMemberships = new List<ControllerMembership>();
            GPFieldInfoExs = new List<GPFieldInfoEx>();
            SpatialReference = new ProjectedCoordinateSystem();
        }

        /// <summary>
        /// Parses the text into a DOM first so type annotations can be removed before
        /// deserialization; malformed XML makes LoadXml throw XmlException.
        /// </summary>
        public static DEFeatureClassInfo FromXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml fetches no external DTD or entity that the input
            // references.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            // Selects elements at any depth that carry a type attribute in the XML Schema instance
            // namespace, matched by namespace rather than by the prefix text.
            XmlNodeList nodes = doc.DocumentElement.SelectNodes("//*[@xsi:type]", ns);
            foreach (XmlNode node in nodes)
            {
                // The indexer matches the qualified name, so it finds the attribute when the input
                // writes it with the xsi prefix.
                XmlAttribute at = node.Attributes["xsi:type"];
                node.Attributes.Remove(at);
            }

            return CommonMethod.DeSerializerFromXml<DEFeatureClassInfo>(doc.OuterXml);
        }

        /// <summary>
        /// Serializes this instance, reparses the text and annotates the elements named in
        /// XSITypeDic before returning the document's outer XML.
        /// </summary>
        public string ToXml()
        {
            string xml = CommonMethod.SerializerToXmlNoHeder<DEFeatureClassInfo>(this);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            string xpath = "";
            // Builds one XPath union from the dictionary keys; with the keys DEFeatureClassInfo
            // and Extent the result is //DEFeatureClassInfo | //Extent, which matches those
            // elements at any depth.
            foreach (string xtype in XSITypeDic.Keys)
            {
                if (xpath == "")
                {
                    xpath = "//" + xtype;
                }
                else
                {
                    xpath += " | //" + xtype;
                }
            }
            // Each selected node's name is one of the keys, so the XSITypeDic lookup below finds a
            // value.
            XmlNodeList nodes = doc.SelectNodes(xpath);
            foreach (XmlNode node in nodes)
            {
                // For an Extent element the new attribute's value becomes typens:EnvelopeN.
                XmlAttribute attr = doc.CreateAttribute("xsi", "type", "http://www.w3.org/2001/XMLSchema-instance");
                attr.Value = "typens:" + XSITypeDic[node.Name];
                // Prepend places the new attribute before any attributes the serializer already
                // wrote on the element.
                node.Attributes.Prepend(attr);
            }
            return doc.OuterXml;
        }

        /// <summary>
        /// Maps an element name to its type name; elements whose names are not keys get no
        /// annotation. RelationshipClassNames and FilteredFieldNames both map to Names.
        /// </summary>
        private static readonly Dictionary<string, string> XSITypeDic = new Dictionary<string, string>()
        {
            { "DEFeatureClassInfo", "DEFeatureClassInfo" },
            { "GPFieldInfoExs", "ArrayOfGPFieldInfoEx" },
            { "RelationshipClassNames", "Names" },
            { "ExtensionProperties", "PropertySet" },
            { "Extent", "EnvelopeN" },
            { "SpatialReference", "ProjectedCoordinateSystem" },
            { "FilteredFieldNames", "Names" },
            { "PropertyArray", "ArrayOfPropertySetProperty" },
            { "GPFieldInfoEx", "GPFieldInfoEx" },
            { "ControllerMemberships", "ArrayOfControllerMembership" }
        };
    }
}
