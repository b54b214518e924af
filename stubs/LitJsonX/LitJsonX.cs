// Stand-in of LitJsonX, the game's renamed copy of LitJson: it hands the work on to the NuGet package
// LitJson 0.19.0 and keeps its number rule (a number without a fraction is an int; (double) of it throws).
using System;
using System.Collections.Generic;

namespace LitJsonX
{
    public class JsonData
    {
        readonly LitJson.JsonData data;

        internal JsonData(LitJson.JsonData data) { this.data = data; }

        public JsonData this[string prop] { get { return Wrap(data[prop]); } }

        public static explicit operator string(JsonData d) { return (string)d.data; }
        public static explicit operator int(JsonData d) { return (int)d.data; }
        public static explicit operator double(JsonData d) { return (double)d.data; }

        public override string ToString() { return data.ToString(); }

        internal static JsonData Wrap(LitJson.JsonData d) { return d == null ? null : new JsonData(d); }
    }

    public class JsonMapper
    {
        public static JsonData ToObject(string json) { return JsonData.Wrap(LitJson.JsonMapper.ToObject(json)); }

        /// <summary>The game reads arrays of objects only: T is List&lt;JsonData&gt;.</summary>
        public static T ToObject<T>(string json)
        {
            if (typeof(T) != typeof(List<JsonData>)) throw new NotSupportedException(typeof(T).Name);
            LitJson.JsonData array = LitJson.JsonMapper.ToObject(json);
            List<JsonData> list = new List<JsonData>();
            for (int i = 0; i < array.Count; i++) list.Add(JsonData.Wrap(array[i]));
            return (T)(object)list;
        }

        public static string ToJson(object obj) { return LitJson.JsonMapper.ToJson(obj); }
    }
}
