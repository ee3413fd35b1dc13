/*
 * Wraps a Newtonsoft JObject held in one field so callers can load JSON from a file or string,
 * read and write typed properties, and save the result back out. Getters look keys up ignoring
 * case and return a pair whose bool says whether the key was found, with a default value when it
 * was not. Plain setters match keys exactly, while the list setters first remove any existing key
 * regardless of case. Nested objects and lists are exposed as new wrapper instances that share
 * tokens with this object.
 */
using System.Collections.Generic;
using System.IO;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace JsonObjectCSharp
{
    /// <summary>
    /// Subclasses built with new() are filled by assigning their protected field directly, which is
    /// how nested objects and list items become typed wrappers.
    /// </summary>
    public class CJsonObject
    {
        /// <summary>
        /// Starts as an empty object so setters work before any Create call; a Create call replaces
        /// it outright rather than merging.
        /// </summary>
        protected JObject m_jsonObject = new JObject();
        public void CreateFromFile(string _filePath)
        {
            // The stream is closed in the finally block even when parsing throws.
            StreamReader tmpStreamReader = File.OpenText(_filePath);
            try
            {
                JsonTextReader reader = new JsonTextReader(tmpStreamReader);
                // The as cast leaves the field null when the top-level JSON is an array or scalar,
                // and later calls then fail on it.
                m_jsonObject = (JToken.ReadFrom(reader)) as JObject;
            }
            finally
            {
                tmpStreamReader.Close();
            }
        }
        public void Merge<T>(T _obj) where T : CJsonObject
        {
            // Union handling joins arrays and skips duplicate items, so merging [1,2] with [2,3]
            // gives [1,2,3]; nested objects merge recursively and scalar values from the argument
            // replace existing ones.
            m_jsonObject.Merge(_obj.Root(), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Union });
        }
        public void Clone<T>(ref T _obj) where T : CJsonObject
        {
            // Clearing the target first makes the merge a copy of this object instead of a blend
            // of both.
            _obj.m_jsonObject.RemoveAll();
            _obj.Merge<CJsonObject>(this);
        }
        public void CreateFromString(string _jsonString)
        {
            // Unlike the file loader, the direct cast throws when the top-level JSON is not an
            // object.
            m_jsonObject = (JObject)JsonConvert.DeserializeObject(_jsonString);
        }
        public JObject Root()
        {
            return m_jsonObject;
        }
        public void SetStringValue(string _property, string _value)
        {
            try
            {
                // The indexer matches the key by exact case, so setting "Name" while "name" exists
                // leaves both keys.
                m_jsonObject[_property] = _value;
            }
            catch (System.Exception)
            {
                m_jsonObject.Add(_property, _value);
            }
        }
        public void SetBoolValue(string _property, bool _value)
        {
            try
            {
                m_jsonObject[_property] = _value;
            }
            catch (System.Exception)
            {
                m_jsonObject.Add(_property, _value);
            }
        }

        public void SetObjectValue(string _property, CJsonObject _value)
        {
            try
            {
                m_jsonObject[_property] = _value. m_jsonObject;
            }
            catch (System.Exception)
            {
                m_jsonObject.Add(_property, _value.m_jsonObject);
            }
        }

        public KeyValuePair<bool, string> GetStringValue(string _property)
        {
            // For a string value ToString yields the raw text; for an object or array it yields
            // that token's JSON text.
            var retRes = m_jsonObject.GetValue(_property, System.StringComparison.OrdinalIgnoreCase);
            if(retRes==null)
            {
                return new KeyValuePair<bool, string>(false, "");
            }
            return new KeyValuePair<bool, string>(true, retRes.ToString());
        }

        public void SetStringListValue(string _property, List<string> _list)
        {
            // Any existing entry, in whatever case, is removed first, so Add neither throws nor
            // leaves a second key differing only in case.
            if (m_jsonObject.GetValue(_property, System.StringComparison.OrdinalIgnoreCase ) != null)
            {
                RemoveMember(_property);
            }
            var jArray = new JArray(_list);
            m_jsonObject.Add(_property, jArray);
        }

        public KeyValuePair<bool, long> GetLongValue(string _property)
        {
            var retRes = m_jsonObject.GetValue(_property, System.StringComparison.OrdinalIgnoreCase);
            if (retRes == null)
            {
                return new KeyValuePair<bool, long>(false, 0);
            }
            // Value<long> converts the token and throws when it cannot, for example on a
            // non-numeric string.
            return new KeyValuePair<bool, long>(true, retRes.Value<long>());
        }
        public void SetLongValue(string _property, long _value)
        {
            try
            {
                m_jsonObject[_property] = _value;
            }
            catch (System.Exception)
            {
                m_jsonObject.Add(_property, _value);
            }
        }

        public KeyValuePair<bool, List<string>> GetStringListValue(string _property)
        {
            var lStrs = new List<string>();
            var retRes = m_jsonObject.GetValue(_property, System.StringComparison.OrdinalIgnoreCase);
            if (retRes == null)
            {
                return new KeyValuePair<bool, List<string>>(false, lStrs);
            }

            // Children of a scalar are empty, so a key holding a single string returns true with
            // an empty list.
            foreach (var child in retRes.Children())
            {
                lStrs.Add((string)child);
            }

            return new KeyValuePair<bool, List<string>>(true, lStrs);
        }

        public KeyValuePair<bool, bool> GetBoolValue(string _property)
        {
            JToken retRes = null;
            try
            {
                retRes = m_jsonObject.GetValue(_property, System.StringComparison.OrdinalIgnoreCase);
            }
            catch (System.Exception)
            {
                return new KeyValuePair<bool, bool>(false, false);
            }
            
            if (retRes == null)
            {
                return new KeyValuePair<bool, bool>(false, false);
            }
            // The cast sits outside the try, so a value that cannot convert to bool throws to the
            // caller.
            return new KeyValuePair<bool, bool>(true, (bool)retRes);
        }
        public List<string> GetAllKeys()
        {
            var lstrKeys = new List<string>();
            foreach (var item in m_jsonObject.Properties())
            {
                lstrKeys.Add(item.Name);
            }
            return lstrKeys;
        }

        public virtual T GetObjectValue<T>(string _property) where T : CJsonObject, new()
        {
            var retObj = new T();
            // A missing key gives null and the method returns null; a key holding a non-object
            // throws on this cast.
            retObj.m_jsonObject = (JObject)m_jsonObject.GetValue(_property, System.StringComparison.OrdinalIgnoreCase);
            if (retObj.m_jsonObject == null)
            {
                return null;
            }
            return retObj;
        }
        public void SaveFile(string _filePath)
        {
            // ToJson yields indented JSON, and an existing file at the path is overwritten.
            File.WriteAllText(_filePath, ToJson());
        }
        public bool IsExist(string _property, bool _ignoreCase=true)
        {
            return m_jsonObject.GetValue(_property
                                       , _ignoreCase? System.StringComparison.OrdinalIgnoreCase
                                       : System.StringComparison.Ordinal)!=null;
        }
        public bool RemoveMember(string _property, bool _ignoreCase=true)
        {
            if(!_ignoreCase)
            {
                return m_jsonObject.Remove(_property);
            }
            // Keys are snapshotted first so removal does not disturb the enumeration; only the
            // first case-insensitive match is removed, so with "id" and "ID" present, removing
            // "Id" deletes whichever comes first.
            var lstrKeys = GetAllKeys();
            foreach (var item in lstrKeys)
            {
                if (string.Compare(item, _property, System.StringComparison.OrdinalIgnoreCase)==0)
                {
                    return m_jsonObject.Remove(item);
                }
            }
            return false;
        }

        /// <summary>
        /// Any existing entry, in whatever case, is removed first, so Add neither throws nor
        /// leaves a second key differing only in case.
        /// </summary>
        public void SetObjectListVaule<T>(string _property, List<T> _lstObjs) where T : CJsonObject, new()
        {
            if(m_jsonObject.GetValue(_property, System.StringComparison.OrdinalIgnoreCase)!= null)
            {
                RemoveMember(_property);
            }
            var jArray = new JArray();
            foreach (var item in _lstObjs)
            {
                jArray.Add(item.m_jsonObject);
            }

            m_jsonObject.Add(_property, jArray);
        }
        public List<T> GetObjectListValue<T>(string _property) where T : CJsonObject, new()
        {
            var lstRes = new List<T>();
            var retRes = m_jsonObject.GetValue(_property, System.StringComparison.OrdinalIgnoreCase);
            if (retRes == null)
            {
                return lstRes;
            }
            foreach (var child in retRes.Children())
            {
                var childObject = new T();
                // Each item wraps the array element itself, so changes made through a returned
                // wrapper show up in this object; an element that is not an object throws here.
                childObject.m_jsonObject = (JObject)child;
                lstRes.Add(childObject);
            }

            return lstRes;
        }

        public string ToJson()
        {
            // JToken.ToString uses indented formatting.
            return m_jsonObject.ToString();
        }
    }
}
