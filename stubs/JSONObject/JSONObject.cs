// Stand-in for the Unity asset "JSONObject", handing on to Newtonsoft.Json's JToken.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    private readonly JToken token;

    // The text of a string value, null for other values.
    public string str;

    // Text that is not JSON gives an object whose members are all null, as the asset does not throw.
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        try
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(str ?? "")) { DateParseHandling = DateParseHandling.None })
                token = JToken.ReadFrom(reader);
        }
        catch (JsonException)
        {
        }
        this.str = token != null && token.Type == JTokenType.String ? (string)token : null;
    }

    private JSONObject(JToken token)
    {
        this.token = token;
        str = token.Type == JTokenType.String ? (string)token : null;
    }

    public JSONObject this[string key]
    {
        get
        {
            JObject obj = token as JObject;
            JToken value = obj == null ? null : obj[key];
            return value == null ? null : new JSONObject(value);
        }
    }

    public JSONObject this[int index]
    {
        get
        {
            JArray array = token as JArray;
            return array == null || index < 0 || index >= array.Count ? null : new JSONObject(array[index]);
        }
    }
}
