/*
 * Represents one named request argument, holding either a text value or a binary body, and formats
 * text arguments as a lowercase-key query pair.
 */
using System;
using System.Net;

namespace SeldaLor.Service.Http
{
    class HttpArg
    {
        internal HttpArg(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("key must not be null or an empty string.", "key");
            }

            this.Key = key;
            // Null becomes an empty string, so every text argument has a Value; IsInvalid reports
            // it as invalid when that value is empty.
            this.Value = value ?? "";
        }

        internal HttpArg(string key, byte[] body)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("key must not be null or an empty string.", "key");
            }

            if (body == null)
            {
                throw new ArgumentNullException("body", "body must not be null.");
            }

            this.Key = key;
            this.Body = body;
        }

        internal string Key { get; private set; }

        internal string Value { get; private set; }

        internal byte[] Body { get; private set; }

        internal bool IsBinary
        {
            get { return this.Body != null; }
        }

        internal bool IsInvalid
        {
            // A binary argument never sets Value, so it is always reported invalid.
            get { return string.IsNullOrEmpty(this.Value); }
        }

        public override string ToString()
        {
            // Only the value is URL-encoded, while the key is just lowercased, so ("Token", "a b")
            // becomes "token=a+b".
            return string.Join(
                "=", new string[] { this.Key.ToLowerInvariant(), WebUtility.UrlEncode(this.Value) });
        }
    }
}
