// Stand-in for Unity's WWWForm: text fields sent url-encoded (application/x-www-form-urlencoded) by WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        // A field needs a value: null throws.
        public void AddField(string fieldName, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value", "WWWForm stand-in: no value for the field " + fieldName);
            }
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }

        // The form's content type, in a new dictionary on every call: a change to it changes nothing.
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get
            {
                string text = string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
                return Encoding.UTF8.GetBytes(text);
            }
        }
    }
}
