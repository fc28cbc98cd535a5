// Stand-in for the Parse SDK and a Parse server: objects are kept in the JSON file GAME_SERVER_FILE (see ServerFile.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks2;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Parse
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ParseClassNameAttribute : Attribute
    {
        public ParseClassNameAttribute(string className) { ClassName = className; }
        public string ClassName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParseFieldNameAttribute : Attribute
    {
        public ParseFieldNameAttribute(string fieldName) { FieldName = fieldName; }
        public string FieldName { get; private set; }
    }

    public class ParseClient
    {
        public struct Configuration
        {
            public string ApplicationId;
            public string Server;
            public string WindowsKey;
        }

        // The server is the local file, so there is nothing to connect to.
        public static void Initialize(Configuration configuration)
        {
        }
    }

    public class ParseObject
    {
        private JObject fields = new JObject();

        public string ObjectId { get; private set; }
        public ParseACL ACL { get; set; }

        /// <summary>
        /// Nothing is registered here, because queries build each object with new T() from their
        /// own type argument, while the Parse SDK needs the call before it can hand out the
        /// subclass.
        /// </summary>
        public static void RegisterSubclass<T>() where T : ParseObject, new()
        {
        }

        public static T Create<T>() where T : ParseObject, new()
        {
            return new T();
        }

        // Unset fields read as default(T): 0 for numbers, null for strings.
        protected T GetProperty<T>([CallerMemberName] string propertyName = null)
        {
            JToken value = fields[FieldName(propertyName)];
            if (value == null || value.Type == JTokenType.Null)
                return default(T);
            if (typeof(T) == typeof(DateTime) && value.Type == JTokenType.String)
                return (T)(object)DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return value.ToObject<T>();
        }

        protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null)
        {
            fields[FieldName(propertyName)] = ServerFile.ToToken(value);
        }

        // Inserts the object (giving it an ObjectId) or updates the fields it holds.
        public Task SaveAsync()
        {
            return Task.Run(() =>
            {
                JObject table = Table(ClassNameOf(GetType()));
                if (ObjectId == null)
                    ObjectId = NewObjectId(table);
                JObject record = table[ObjectId] as JObject ?? new JObject();
                foreach (JProperty field in fields.Properties())
                    record[field.Name] = field.Value.DeepClone();
                if (ACL != null)
                    record["ACL"] = JObject.FromObject(ACL);
                table[ObjectId] = record;
                ServerFile.Save();
                return true;
            });
        }

        private string FieldName(string propertyName)
        {
            PropertyInfo property = GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                ?? GetType().GetProperty(propertyName);
            ParseFieldNameAttribute attribute = property == null ? null : property.GetCustomAttribute<ParseFieldNameAttribute>();
            return attribute == null ? propertyName : attribute.FieldName;
        }

        internal static string ClassNameOf(Type type)
        {
            ParseClassNameAttribute attribute = type.GetCustomAttribute<ParseClassNameAttribute>();
            return attribute == null ? type.Name : attribute.ClassName;
        }

        // The stored objects of one class, by ObjectId.
        internal static JObject Table(string className)
        {
            JObject classes = ServerFile.Section<JObject>("classes");
            JObject table = classes[className] as JObject;
            if (table == null)
            {
                table = new JObject();
                classes[className] = table;
            }
            return table;
        }

        internal static T FromRecord<T>(string objectId, JObject record) where T : ParseObject, new()
        {
            T obj = new T();
            obj.ObjectId = objectId;
            obj.fields = (JObject)record.DeepClone();
            JToken acl = obj.fields["ACL"];
            if (acl != null)
            {
                obj.fields.Remove("ACL");
                obj.ACL = acl.ToObject<ParseACL>();
            }
            return obj;
        }

        /// <summary>
        /// Takes the first ten hex characters of a new Guid and redraws until the id is unused in
        /// this class's table; Parse ids draw on letters and digits.
        /// </summary>
        private static string NewObjectId(JObject table)
        {
            string id;
            do
            {
                id = Guid.NewGuid().ToString("N").Substring(0, 10);
            } while (table[id] != null);
            return id;
        }
    }

    public class ParseACL
    {
        [JsonProperty("read")]
        private Dictionary<string, bool> read = new Dictionary<string, bool>();
        [JsonProperty("write")]
        private Dictionary<string, bool> write = new Dictionary<string, bool>();

        public ParseACL()
        {
        }

        public ParseACL(ParseUser owner)
        {
            if (owner != null && owner.ObjectId != null)
            {
                read[owner.ObjectId] = true;
                write[owner.ObjectId] = true;
            }
        }

        [JsonIgnore]
        public bool PublicReadAccess
        {
            get { return read.ContainsKey("*") && read["*"]; }
            set { read["*"] = value; }
        }

        [JsonIgnore]
        public bool PublicWriteAccess
        {
            get { return write.ContainsKey("*") && write["*"]; }
            set { write["*"] = value; }
        }

        public void SetReadAccess(ParseUser user, bool allowed)
        {
            if (user != null && user.ObjectId != null)
                read[user.ObjectId] = allowed;
        }
    }

    public static class ParseCloud
    {
        // "serverdate" answers the server's current date (UTC, round-trip format); other functions do not exist.
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            return Task.Run(() =>
            {
                if (name != "serverdate")
                    throw new InvalidOperationException("Parse cloud function not found: " + name);
                return (T)Convert.ChangeType(DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture), typeof(T), CultureInfo.InvariantCulture);
            });
        }
    }
}
