/*
 * Restricts this Json.NET converter to writing exactly the AudiometryTest type, not subclasses.
 * CanRead is false, so Json.NET deserialises the type without it, and ReadJson throws
 * NotSupportedException if called directly.
 */
using System;
using Newtonsoft.Json;

namespace ObdeVex.Model.Audiometry.JsonSerialization
{
    public partial class AudiometryTestJsonConverter : JsonConverter
    {
        public override bool CanRead => false;

        public override bool CanConvert(Type objectType) => objectType == typeof(AudiometryTest);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer) => throw new NotSupportedException();
    }
}
