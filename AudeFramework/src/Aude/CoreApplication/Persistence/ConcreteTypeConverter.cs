/*
 * A Json.NET converter that, when reading, always deserializes into TConcrete whatever type was
 * declared, so an interface-typed value can be filled with a concrete class. Writing passes the
 * value straight back to the serializer.
 */
namespace Aude.CoreApplication.Persistence
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// Converter 
    /// </summary>
    /// <typeparam name="TConcrete"></typeparam>
    public class ConcreteTypeConverter<TConcrete> : JsonConverter
    {
        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        /// <inheritdoc/>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<TConcrete>(reader);
        }

        /// <inheritdoc/>
        public override bool CanConvert(Type objectType)
        {
            // Returns true for every type, so the converter applies to whatever it is attached to.
            return true;
        }

    }
}
