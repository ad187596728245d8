// Stand-in for SimpleJSON: JSON.Parse and JSONNode, handed to Newtonsoft.Json (JToken) inside.
using System;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Null for null or empty text.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrEmpty(aJSON))
            {
                return null;
            }
            return new JSONNode(JToken.Parse(aJSON));
        }
    }

    /// <summary>
    /// A node of parsed JSON. A missing key gives a node whose Value is null.
    /// </summary>
    public class JSONNode
    {
        private readonly JToken m_token;

        internal JSONNode(JToken token)
        {
            m_token = token;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                var obj = m_token as JObject;
                return new JSONNode(obj == null ? null : obj[aKey]);
            }
        }

        /// <summary>A string or number as text, an object or array as JSON, null when missing.</summary>
        public string Value
        {
            get
            {
                if (m_token == null || m_token.Type == JTokenType.Null)
                {
                    return null;
                }
                if (m_token is JValue)
                {
                    return Convert.ToString(((JValue)m_token).Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                return m_token.ToString(Newtonsoft.Json.Formatting.None);
            }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
