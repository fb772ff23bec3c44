/*
 * Holds, for each field name, a list of string values, and can be serialized through its data
 * contract. An instance starts empty or is filled from a NameValueCollection, then grows through
 * SetValue, AddValue and their list forms, merges another list through AddValues, and is read back
 * one field at a time or as a NameValueCollection. All members share internal_dict. GetValue and
 * GetValues match names ignoring case, while the writers, ContainsFieldName, RemoveField and
 * GetAvailableNumberOfValues use the dictionary's default case-sensitive comparison, so "Name" and
 * "name" can exist as separate keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using EmailParserBackend.Parsers;

namespace EmailParserBackend
{
    [Serializable()]
    [System.Runtime.Serialization.DataContract]
    public class FieldValueList
    {
        /// <summary>
        /// Maps each field name to its values in insertion order; a key may hold an empty list, or
        /// null if SetValues was given null.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        private Dictionary<string, List<string>> internal_dict;

        [System.Runtime.Serialization.DataMember]
        private Dictionary<string, int> field_origin_item_dic;

        public FieldValueList()
        {
            internal_dict = new Dictionary<string, List<string>>();
        }

        public FieldValueList(NameValueCollection original_field_value_list)
        {
            internal_dict = new Dictionary<string, List<string>>();
            foreach (string key in original_field_value_list.Keys)
            {
                // Each key's values become a new list, which SetValues stores as is.
                SetValues(key, original_field_value_list.GetValues(key).ToList());
            }
        }

        public List<string> GetFieldNames()
        {
            return internal_dict.Keys.ToList();
        }

        public void AddValues(FieldValueList fv)
        {
            foreach (string fn in fv.GetFieldNames())
            {
                // Appends each field's values after any already stored under the same name; fields
                // not yet present are added as copies of the source lists.
                AddValues(fn, fv.GetValues(fn));
            }
        }

        /// <summary>
        /// Get a single string representing all values of a field
        /// </summary>
        /// <param name="field_name"></param>
        /// <returns></returns>
        public string GetValue(string field_name)
        {
            string orig_key_name = null;
            // Takes the first key equal to field_name ignoring case, so when keys differ only by
            // case the one found depends on dictionary enumeration order.
            foreach (string key in internal_dict.Keys)
            {
                if (key.Equals(field_name, StringComparison.InvariantCultureIgnoreCase))
                {
                    orig_key_name = key;
                    break;
                }
            }
            if (orig_key_name == null) return string.Empty;

            int num_fields = internal_dict[orig_key_name].Count;
            // An unknown field and a field with no values both give an empty string; a single
            // value is returned unchanged.
            if (num_fields == 0) return string.Empty;
            if (num_fields == 1) return internal_dict[orig_key_name][0];

            string multiple_names = "";
            foreach (string s in internal_dict[orig_key_name])
            {
                // Every value is followed by "; ", so "a" and "b" give "a; b; "; only when the
                // text contains Environment.NewLine is it cut before its last ';', which drops
                // that final separator.
                multiple_names += s + "; ";
            }
            if (multiple_names.LastIndexOf(Environment.NewLine) > -1)
                multiple_names = multiple_names.Substring(0, multiple_names.LastIndexOf(';'));

            return multiple_names;
        }

        /// <summary>
        /// Get all values of a field in a list
        /// </summary>
        /// <param name="field_name"></param>
        /// <returns></returns>
        public List<string> GetValues(string field_name)
        {
            foreach (string key in internal_dict.Keys)
            {
                if (key.Equals(field_name, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Returns the stored list itself, so changes a caller makes to it change this
                    // field.
                    return internal_dict[key];
                }
            }
            return new List<string>();
        }

        /// <summary>
        /// How many values are currently stored for a certain key
        /// </summary>
        /// <param name="field_name"></param>
        /// <returns></returns>
        public int GetAvailableNumberOfValues(string field_name)
        {
            try
            {
                // Looks up the exact name; a missing key or a null list throws and is reported as
                // 0 values.
                return internal_dict[field_name].Count;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Set 'value' as the unique value say for 'field_name'.
        /// If there are other values for the same field, they are removed and only 'value' remains
        /// </summary>
        /// <param name="field_name"></param>
        /// <param name="field_value"></param>
        public void SetValue(string field_name, string field_value)
        {
            if (!internal_dict.ContainsKey(field_name))
            {
                internal_dict.Add(field_name, new List<string>() { field_value });
            }
            else
            {
                // A key can hold null after SetValues(name, null), so a fresh list is made instead
                // of clearing.
                if (internal_dict[field_name] == null)
                {
                    internal_dict[field_name] = new List<string>() { field_value };
                }
                else
                {
                    internal_dict[field_name].Clear();
                    internal_dict[field_name].Add(field_value);
                }
            }
        }

        public void AddValue(string field_name, string field_value)
        {
            if (!internal_dict.ContainsKey(field_name))
            {
                internal_dict.Add(field_name, new List<string>() { field_value });
            }
            else
            {
                if (internal_dict[field_name] == null)
                {
                    internal_dict[field_name] = new List<string>() { field_value };
                }
                else
                {
                    internal_dict[field_name].Add(field_value);
                }
            }
        }

        public void AddValues(string field_name, List<string> field_values)
        {
            if (!internal_dict.ContainsKey(field_name))
            {
                // Copies field_values, so later changes to the caller's list don't affect this
                // field, unlike SetValues.
                internal_dict.Add(field_name, new List<string>(field_values));
            }
            else
            {
                if (internal_dict[field_name] == null)
                {
                    internal_dict[field_name] = new List<string>(field_values);
                }
                else
                {
                    internal_dict[field_name].AddRange(field_values);
                }
            }
        }

        public void SetValues(string field_name, List<string> field_values)
        {
            if (!internal_dict.ContainsKey(field_name))
            {
                // Stores the caller's list without copying, replacing any list already stored.
                internal_dict.Add(field_name, field_values);
            }
            else
            {
                internal_dict[field_name] = field_values;
            }
        }

        public bool ContainsFieldName(string field_name)
        {
            return internal_dict.ContainsKey(field_name);
        }

        public NameValueCollection ToNameValueCollection()
        {
            NameValueCollection ret = new NameValueCollection();
            foreach (string key in GetFieldNames())
            {
                // Each value becomes its own Add, so a field with three values gives one key whose
                // GetValues returns three strings.
                foreach (string value in internal_dict[key] ?? new List<string>())
                {
                    ret.Add(key, value);
                }
            }
            return ret;
        }

        public void Clear()
        {
            internal_dict.Clear();
        }

        public void RemoveField(string field_name)
        {
            // Removing a name that is not present does nothing.
            bool ignore = internal_dict.Remove(field_name);
        }
    }
}
