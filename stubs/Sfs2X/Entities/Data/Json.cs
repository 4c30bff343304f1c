// Stand-in for the SmartFoxServer 2X client API (Sfs2X): the JSON text of ToJson().
using System;
using System.Globalization;
using System.Text;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    internal static class Json
    {
        public static string Write(object value)
        {
            StringBuilder sb = new StringBuilder();
            Append(sb, value);
            return sb.ToString();
        }

        private static void Append(StringBuilder sb, object value)
        {
            switch (value)
            {
                case null: sb.Append("null"); break;
                case bool b: sb.Append(b ? "true" : "false"); break;
                case string s: sb.Append('"').Append(s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n")).Append('"'); break;
                case ByteArray ba: Append(sb, Convert.ToBase64String(ba.Bytes)); break;
                case ISFSObject o:
                    sb.Append('{');
                    string[] keys = o.GetKeys();
                    for (int i = 0; i < keys.Length; i++)
                    {
                        if (i > 0) sb.Append(',');
                        Append(sb, keys[i]);
                        sb.Append(':');
                        Append(sb, o.GetData(keys[i]).Data);
                    }
                    sb.Append('}');
                    break;
                case System.Collections.IEnumerable list:
                    sb.Append('[');
                    bool first = true;
                    foreach (object item in list)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Append(sb, item);
                    }
                    sb.Append(']');
                    break;
                case IFormattable f: sb.Append(f.ToString(null, CultureInfo.InvariantCulture)); break;
                default: Append(sb, value.ToString()); break;
            }
        }
    }
}
