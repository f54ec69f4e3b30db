/*
 * Copies each field of a data record into one case-insensitive dictionary when constructed, then
 * exposes that store both as dynamic members and through the string-keyed dictionary interface.
 * Dynamic reads, the indexer, ToString and the dictionary methods all work on the same store, so a
 * value added or changed through the dictionary interface can be read as a dynamic member.
 * ToString renders the pairs as key='value' text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Text;
using System;

namespace Helpers
{
    public class DataRecordDynamicWrapper : DynamicObject, IDictionary<string, object>
    {
        /// <summary>
        /// Keys compare under the current culture ignoring case, so "Name" and "NAME" reach the
        /// same entry.
        /// </summary>
        private readonly Dictionary<string, object> _allItems = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);

        public DataRecordDynamicWrapper(IDataRecord dataRecord)
        {
            for (int i = 0; i < dataRecord.FieldCount; i++)
            {
                // The indexer is used rather than Add, so when two columns share a name (in any
                // casing) the later column's value overwrites the earlier one instead of throwing.
                _allItems[dataRecord.GetName(i)] = dataRecord[i];
            }
        }

        /// <summary>
        /// An unknown name throws KeyNotFoundException from the dictionary. A stored null makes the
        /// method return false, so the runtime reports the member as not found; database nulls from
        /// IDataRecord arrive as DBNull.Value, which is not null and is returned.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = _allItems[binder.Name];
            return result != null;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return _allItems.Select(c => c.Key);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var key in GetDynamicMemberNames())
            {
                sb.AppendFormat("{0}='{1}', ", key, _allItems[key]);
            }
            // Drops the trailing ", " left by the loop; for fields Id=1 and Name=Ann the result is
            // "Id='1', Name='Ann'".
            return sb.ToString(0, sb.Length - 2);
        }

        public void Add(string key, object value)
        {
            _allItems.Add(key, value);
        }

        public bool ContainsKey(string key)
        {
            return _allItems.ContainsKey(key);
        }

        public ICollection<string> Keys
        {
            get { return _allItems.Keys; }
        }

        public bool Remove(string key)
        {
            return _allItems.Remove(key);
        }

        public bool TryGetValue(string key, out object value)
        {
            return _allItems.TryGetValue(key, out value);
        }

        public ICollection<object> Values
        {
            get { return _allItems.Values; }
        }

        /// <summary>
        /// The getter writes a trace line before throwing KeyNotFoundException for a missing key;
        /// the setter adds a new key or overwrites an existing one.
        /// </summary>
        public object this[string key]
        {
            get
            {
                var result = _allItems.TryGetValue(key, out var value);

                if (!result)
                {
                    Trace.WriteLine("Error getting key: " + key);
                    throw new KeyNotFoundException("Error getting key: " + key);
                }
                return value;
            }
            set { _allItems[key] = value; }
        }

        public void Add(KeyValuePair<string, object> item)
        {
            _allItems.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            _allItems.Clear();
        }

        /// <summary>
        /// True only when the key is present and its stored value equals the given value.
        /// </summary>
        public bool Contains(KeyValuePair<string, object> item)
        {
            return _allItems.Contains(item);
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, object>>)_allItems).CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _allItems.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Removes by key alone; the value in the pair is not compared.
        /// </summary>
        public bool Remove(KeyValuePair<string, object> item)
        {
            return _allItems.Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _allItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _allItems.GetEnumerator();
        }
    }
}
