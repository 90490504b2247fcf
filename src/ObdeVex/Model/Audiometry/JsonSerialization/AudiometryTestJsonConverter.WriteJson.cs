using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObdeVex.Model.Audiometry.JsonSerialization
{
    public partial class AudiometryTestJsonConverter
    {
        /// <summary>
        /// Writes the test as its default JSON object, as its Json.NET attributes describe it.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JToken.FromObject(value).WriteTo(writer);
        }
    }
}
