// Stand-in for the Parse SDK's queries, run against the objects of the server file: filters, order, limit and count are real.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks2;
using Newtonsoft.Json.Linq;

namespace Parse
{
    public class ParseQuery<T> where T : ParseObject, new()
    {
        private readonly List<Func<JObject, bool>> filters = new List<Func<JObject, bool>>();
        private string orderKey;
        /// <summary>
        /// At -1 every match is returned here, while a Parse server returns at most 100 results
        /// when no limit is set.
        /// </summary>
        private int limit = -1;

        /// <summary>
        /// Here a field that holds an array matches only when it equals the value as a whole; on
        /// Parse, equality on an array field also matches arrays that contain the value.
        /// </summary>
        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            JToken wanted = ServerFile.ToToken(value);
            filters.Add(record => Compare(record[key], wanted) == 0);
            return this;
        }

        public ParseQuery<T> WhereNotEqualTo(string key, object value)
        {
            JToken unwanted = ServerFile.ToToken(value);
            filters.Add(record => Compare(record[key], unwanted) != 0);
            return this;
        }

        public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            List<JToken> wanted = values.Select(value => ServerFile.ToToken(value)).ToList();
            filters.Add(record => wanted.Any(value => Compare(record[key], value) == 0));
            return this;
        }

        // Every field is fetched anyway.
        public ParseQuery<T> Select(string key)
        {
            return this;
        }

        // Ascending.
        public ParseQuery<T> OrderBy(string key)
        {
            orderKey = key;
            return this;
        }

        public ParseQuery<T> Limit(int count)
        {
            limit = count;
            return this;
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            return Task.Run(() => (IEnumerable<T>)Matches(true).Select(match => ParseObject.FromRecord<T>(match.Name, (JObject)match.Value)).ToList());
        }

        public Task<int> CountAsync()
        {
            return Task.Run(() => Matches(false).Count());
        }

        // Faulted when nothing matches, as Parse's "object not found".
        public Task<T> FirstAsync()
        {
            return Task.Run(() =>
            {
                JProperty match = Matches(true).FirstOrDefault();
                if (match == null)
                    throw new InvalidOperationException("No results matched the query.");
                return ParseObject.FromRecord<T>(match.Name, (JObject)match.Value);
            });
        }

        public Task<T> GetAsync(string objectId)
        {
            return Task.Run(() =>
            {
                JObject record = ParseObject.Table(ParseObject.ClassNameOf(typeof(T)))[objectId ?? ""] as JObject;
                if (record == null)
                    throw new InvalidOperationException("Object not found: " + objectId);
                return ParseObject.FromRecord<T>(objectId, record);
            });
        }

        private IEnumerable<JProperty> Matches(bool shaped)
        {
            IEnumerable<JProperty> matches = ParseObject.Table(ParseObject.ClassNameOf(typeof(T))).Properties()
                .Where(match => filters.All(filter => filter((JObject)match.Value))).ToList();
            if (shaped && orderKey != null)
                matches = matches.OrderBy(match => match.Value[orderKey], Comparer<JToken>.Create(Compare));
            if (shaped && limit >= 0)
                matches = matches.Take(limit);
            return matches;
        }

        // Numbers compare numerically, other values by their text; a missing value is the smallest.
        private static int Compare(JToken a, JToken b)
        {
            bool aNull = a == null || a.Type == JTokenType.Null;
            bool bNull = b == null || b.Type == JTokenType.Null;
            if (aNull || bNull)
                return aNull == bNull ? 0 : (aNull ? -1 : 1);
            if (a.Type == JTokenType.Integer && b.Type == JTokenType.Integer)
                return ((long)a).CompareTo((long)b);
            if ((a.Type == JTokenType.Integer || a.Type == JTokenType.Float) && (b.Type == JTokenType.Integer || b.Type == JTokenType.Float))
                return ((double)a).CompareTo((double)b);
            return string.CompareOrdinal(a.ToString(), b.ToString());
        }
    }
}
