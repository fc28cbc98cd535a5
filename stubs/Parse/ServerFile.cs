// Stand-in for the game's servers' storage: one JSON file named by GAME_SERVER_FILE, shared by the Parse, coupon and time-event stand-ins.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// Layout: { "classes": { CLASS: { OBJECTID: { FIELD: value, ..., "ACL": {...} } } },
//           "coupons": { CODE: [ { "compIdx": 1, "compCnt": 100, "compDesc": "..." } ] }, "usedCoupons": [ CODE ],
//           "timeEvents": [ { "compList": [ reward, ... ], "given": true } ] }
internal static class ServerFile
{
    private static string loadedPath;
    private static DateTime loadedStamp;
    private static JObject root;

    // GAME_SERVER_FILE, default "server.json" under the working folder.
    public static string Path
    {
        get
        {
            string path = Environment.GetEnvironmentVariable("GAME_SERVER_FILE");
            return System.IO.Path.GetFullPath(string.IsNullOrEmpty(path) ? "server.json" : path);
        }
    }

    // The file's content, read again when the setting names another file or the file changed on disk.
    public static JObject Root
    {
        get
        {
            string path = Path;
            DateTime stamp = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            if (root == null || path != loadedPath || stamp != loadedStamp)
            {
                root = stamp == DateTime.MinValue ? new JObject() : (JObject)Parse(File.ReadAllText(path));
                loadedPath = path;
                loadedStamp = stamp;
            }
            return root;
        }
    }

    // The top-level member NAME, created empty when missing.
    public static T Section<T>(string name) where T : JContainer, new()
    {
        T section = Root[name] as T;
        if (section == null)
        {
            section = new T();
            Root[name] = section;
        }
        return section;
    }

    public static void Save()
    {
        string dir = System.IO.Path.GetDirectoryName(loadedPath);
        if (!string.IsNullOrEmpty(dir))
            Directory.CreateDirectory(dir);
        File.WriteAllText(loadedPath, root.ToString(Formatting.Indented));
        loadedStamp = File.GetLastWriteTimeUtc(loadedPath);
    }

    // JSON text to tokens, leaving date strings as strings (so values read back as they were written).
    public static JToken Parse(string json)
    {
        using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            return JToken.ReadFrom(reader);
    }

    // A value as it will be stored and read back from the file.
    public static JToken ToToken(object value)
    {
        return Parse(JsonConvert.SerializeObject(value));
    }
}
