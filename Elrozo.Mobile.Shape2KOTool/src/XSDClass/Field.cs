/*
 * Defines the abstract Field model and the Json.NET converter that picks a concrete subclass when
 * JSON is read into Field. An object with a length property, in any letter case, becomes
 * FieldWithLength; any other object becomes FieldNomal.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;

namespace Elrozo.Mobile.Shape2KOTool.XSDClass
{
    /// <summary>
    /// The attribute routes Json.NET reads of Field through FieldCreationConverter, which lets
    /// lists of the abstract type be deserialized.
    /// </summary>
    [JsonConverter(typeof(FieldCreationConverter))]
    public abstract class Field
    {
        public string Name { get; set; }
        public esriFieldType Type { get; set; }
        public string Alias { get; set; }
        public string Domain { get; set; }

        /// <summary>
        /// 是否可以编辑
        /// </summary>
        public bool Editable { get; set; }

        /// <summary>
        /// 是否可以为null
        /// </summary>
        public bool Nullable { get; set; }
    }

    public class FieldCreationConverter : Newtonsoft.Json.Converters.CustomCreationConverter<Field>
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Only a request for Field itself takes this branch; a request for a concrete subclass
            // falls through to the last branch.
            if (objectType.IsAbstract && objectType.Equals(typeof(Field)))
            {
                JObject jo = JObject.Load(reader);
                JProperty jp = null;
                foreach (JProperty j in jo.Properties())
                {
                    // Compares names case-insensitively: {"name":"NAME","Length":50} selects
                    // FieldWithLength with Length 50, while {"name":"AREA"} selects FieldNomal.
                    if (j.Name.ToLower() == "length")
                    {
                        jp = j;
                        break;
                    }
                }
                if (jp != null)
                {
                    // ToObject reuses the caller's serializer, so its settings also apply to the
                    // subclass.
                    return jo.ToObject<XSDClass.FieldWithLength>(serializer);
                }
                else
                {
                    return jo.ToObject<XSDClass.FieldNomal>(serializer);
                }
            }
            else if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            else
            {
                // Create the not abstract target object
                Field target = Create(objectType);

                // Populate the object properties
                if (target == null) throw new JsonSerializationException("No object created.");
                serializer.Populate(reader, target);
                return target;
            }
        }

        public override Field Create(Type objectType)
        {
            // The type needs a public parameterless constructor. A type that is not a Field yields
            // null here, which ReadJson turns into a JsonSerializationException.
            Object newC = Activator.CreateInstance(objectType);
            return newC as Field;
        }
    }
}
