/*
 * Holds JSON model types for Esri-style symbols and renderers: a text symbol with default styling,
 * an abstract base whose Type string picks the concrete class to read, a Json.NET converter that
 * does the picking, and a type that groups domains with templates. When a value is read into an
 * abstract subclass of TypeObject, ReadJson loads the whole object and finds its "type" property
 * in any letter case. GetNewType then maps that tag to a concrete class, and the converter
 * deserializes the object into that class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using Elrozo.Mobile.Shape2KOTool.XSDClass;
using Newtonsoft.Json.Linq;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    #region Symbol

    public class TSSymbol : Symbol
    {


        public int[] Color { get; set; }
        public string BackgroundColor { get; set; }
        public string BorderLineColor { get; set; }
        public string BorderLineSize { get; set; }
        public string VerticalAlignment { get; set; }
        public string HorizontalAlignment { get; set; }
        public bool RightToLeft { get; set; }
        public int Angle { get; set; }
        public int Xoffset { get; set; }
        public int Yoffset { get; set; }
        public bool Kerning { get; set; }

        public string HaloColor { get; set; }
        public string HaloSize { get; set; }

        public ESRIFont Font { get; set; }


        /// <summary>
        /// Defaults give an unconfigured text symbol a usable look: the esriTS tag that GetNewType
        /// maps back to this class, kerning on, bottom-center alignment and a fresh font object.
        /// </summary>
        public TSSymbol()
        {
            Type = "esriTS";
            // Four components in Esri's [r, g, b, a] order, so this is black with alpha 255.
            Color = new int[] { 0, 0, 0, 255 };
            Kerning = true;
            VerticalAlignment = "bottom";
            HorizontalAlignment = "center";

            Font = new ESRIFont();

        }

    }




    #endregion



    #region 扩展对象="CIMSymbolReference"

    [JsonConverter(typeof(TypeObjectCreationConverter))]
    public abstract class TypeObject
    {
        [JsonProperty(Order = -1)]
        public string Type { get; set; }
        protected TypeObject()
        {

        }
    }
    /// <summary>
    /// 扩展对象json转换器
    /// </summary>
    public class TypeObjectCreationConverter : Newtonsoft.Json.Converters.CustomCreationConverter<TypeObject>
    {
        /// <summary>
        /// Objects read into an abstract TypeObject subclass are resolved by their tag, a JSON null
        /// yields null, and any other target type is built with Create and then filled in place by
        /// Populate.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            TypeObject symbol;
            // Polymorphic resolution needs the whole object in memory, because the type property
            // may come after the other properties.
            if (reader.TokenType != JsonToken.Null && objectType.IsAbstract && objectType.IsSubclassOf(typeof(TypeObject)))
            {
                var jo = JObject.Load(reader);

                JProperty typeValue = null;
                // The property name is matched with ToLower, so "type", "Type" and "TYPE" all
                // work, and the first match wins; the tag value itself is matched case-sensitively
                // in GetNewType.
                foreach (JProperty jp in jo.Properties())
                {
                    if (jp.Name.ToLower() == "type")
                    {
                        typeValue = jp;
                        break;
                    }
                }

                if (typeValue != null)
                {
                    var type = typeValue.Value;
                    // An unknown tag makes GetNewType return null, which is turned into a
                    // JsonException below rather than an empty object.
                    Type newTp = GetNewType(type.ToString());
                    // Hash and marker lines share one tag; only the hash line has a rotation.
                    if (newTp == typeof(CIMPlacedPointSymbolsHashLine) && jo.GetValue("rotation", StringComparison.OrdinalIgnoreCase) == null)
                    {
                        newTp = typeof(CIMPlacedPointSymbolsMarkerLine);
                    }

                    if (newTp == null)
                    {
                        throw new JsonException("没有找到类型" + type.ToString());
                    }

                    // Uses the same serializer, so its settings and converters also apply to the
                    // nested properties of the chosen class.
                    symbol = (TypeObject)jo.ToObject(newTp, serializer);

                }
                else
                {
                    // An object with no type property gives null instead of an error, so the
                    // member it was meant for is left null.
                    symbol = null;
                }

            }
            else if (reader.TokenType == JsonToken.Null)
            {
                symbol = null;
            }
            else
            {
                // Create needs a public parameterless constructor, because
                // Activator.CreateInstance is called with no arguments.
                symbol = Create(objectType);
                if (symbol == null)
                    throw new JsonSerializationException("No object created.");
                serializer.Populate(reader, symbol);



            }
            return symbol;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JObject jObject = JObject.FromObject(value, serializer);
            writer.WriteStartObject();

            foreach (var jp in jObject.Properties())
            {
                writer.WritePropertyName(jp.Name.Substring(0, 1).ToLower() + jp.Name.Substring(1));
                serializer.Serialize(writer, jp.Value);

            }
            writer.WriteEndObject();

        }

        public override TypeObject Create(Type objectType)
        {
            object m = System.Activator.CreateInstance(objectType);
            return (TypeObject)m;
        }


        /// <summary>
        /// Plain lookup from a tag string to a class, with exact, case-sensitive matching. It
        /// covers classic esri* symbol tags, the renderer tags "simple" and "uniqueValue", and CIM
        /// class names; any other string returns null.
        /// </summary>
        public static Type GetNewType(string type)
        {
            switch (type)
            {
                case "esriSFS":
                    return typeof(SFSymbol);
                case "esriSLS":
                    return typeof(SLSymbol);
                case "esriPFS":
                    return typeof(PFSymbol);
                case "esriSLFS":
                    return typeof(LineFSymbol);
                case "esriMAFS":
                    return typeof(MFSymbol);
                case "esriMFS":
                    return typeof(MultiLayerFillSymbol);
                case "simple":
                    return typeof(SimpleRenderer);
                case "uniqueValue":
                    return typeof(UniqueValueRenderer);
                case "CIMSymbolReference":
                    return typeof(CIMSymbolReference);
                case "CIMPolygonSymbol":
                    return typeof(CIMPolygonSymbol);
                case "CIMLineSymbol":
                    return typeof(CIMLineSymbol);
                case "CIMPointSymbol":
                    return typeof(CIMPointSymbol);
                case "CIMHatchPattern":
                    return typeof(CIMHatchPattern);
                case "CIMSimpleMarker":
                    return typeof(CIMSimpleMarker);
                case "CIMPictureMarker":
                    return typeof(CIMPictureMarker);
                case "CIMVectorMarker":
                    return typeof(CIMVectorMarker);
                // This tag is shared by two classes; ReadJson switches it to the marker-line class
                // when no rotation is present.
                case "CIMPlacedPointSymbols":
                    return typeof(CIMPlacedPointSymbolsHashLine);
                case "CIMFill":
                    return typeof(CIMFill);
                case "CIMFilledStroke":
                    return typeof(CIMFilledStroke);
                case "CIMSolidPattern":
                    return typeof(CIMSolidPattern);
                case "CIMTiledPattern":
                    return typeof(CIMTiledPattern);
                case "CIMMarkerPattern":
                    return typeof(CIMMarkerPattern);
                case "CIMColorSubstitution":
                    return typeof(CIMColorSubstitution);
                case "esriTS":
                    return typeof(TSSymbol);
                case "FSymbolWithNameAndData":
                    return typeof(FSymbolWithNameAndData);
                case "esriHLS":
                    return typeof(HashLSymbol);
                case "esriPLS":
                    return typeof(PictureLSymbol);
                case "esriCLS":
                    return typeof(CLSymbol);
                case "esriMultiLS":
                    return typeof(MultiLayerLineSymbol);
                case "esriMLS":
                    return typeof(MarkLSymbol);
                case "esriSMS":
                    return typeof(SMarkerSymbol);
                case "esriAMS":
                    return typeof(AMarkSymbol);
                case "esriPMS":
                    return typeof(PMarkSymbol);
                case "esriCMS":
                    return typeof(CMarkerSymbol);
                case "esriMultiMS":
                    return typeof(MultiLayerMarkerSymbol);
            }



            return null;

        }

        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }
    }   

    #endregion

    /// <summary>
    /// Groups an id and a name with its domains and a list of templates.
    /// </summary>
    public class UniqueType
    {
       

        public string Id { get; set; }
        public string Name { get; set; }
        public Domains Domains { get; set; }

        public List<Template> Templates { get; set; }

        /// <summary>
        /// Both collections start non-null, so a freshly constructed instance can be filled without
        /// null checks.
        /// </summary>
        public UniqueType()
        {
            Domains = new Domains();
            Templates = new List<Template>();

        }



    }
}
