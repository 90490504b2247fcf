/*
 * Serialises a ReadingSet to JSON as its normal object form plus a Domain property naming its
 * kind, taken from the first reading. Reading is not supported, and CanRead is false, so Json.NET
 * deserialises without this converter.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObdeVex.Model.Audiometry.JsonSerialization
{
    public class ReadingSetJsonConverter : JsonConverter
    {
        public override bool CanRead => false;

        public override bool CanConvert(Type objectType) => objectType == typeof(ReadingSet);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer) => throw new NotSupportedException();

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // JToken.FromObject uses its own default serializer, not the one passed in, to produce
            // the plain object form.
            var token = JToken.FromObject(value);

            // A null value or any other non-object token is written unchanged.
            if (token.Type != JTokenType.Object)
            {
                token.WriteTo(writer);
            }
            else
            {
                var jObject = (JObject)token;

                var readingSet = value as ReadingSet;

                if (readingSet != null)
                {
                    // Only the first reading decides the Domain, matching IsSpeechSet; an empty
                    // set, or one whose first reading is neither type, gets no Domain property.
                    var reading = readingSet.Readings.FirstOrDefault();

                    if (reading != null)
                    {
                        if (reading is SpeechReading)
                        {
                            jObject.Add(new JProperty("Domain", "Speech"));
                        }
                        else if (reading is ToneReading)
                        {
                            jObject.Add(new JProperty("Domain", "Tone"));
                        }
                    }
                }

                jObject.WriteTo(writer);
            }
        }
    }
}
