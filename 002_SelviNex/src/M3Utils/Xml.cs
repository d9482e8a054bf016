using System.Text;

namespace SelviNex.M3Utils
{
    /// <summary>
    /// Escapes and unescapes only the five predefined XML entities; numeric character references
    /// are left as they are.
    /// </summary>
    public static class Xml
    {
        /// <summary>
        /// Decodes an Xml encoded string value
        /// </summary>
        /// <param name="encodedValue"></param>
        /// <returns></returns>
        public static string XmlDecode(string encodedValue)
        {
            StringBuilder str = new StringBuilder(encodedValue);

            str.Replace("&lt;", "<");
            str.Replace("&gt;", ">");
            str.Replace("&quot;", "\"");
            str.Replace("&apos;", "'");
            // &amp; is replaced last, so "&amp;lt;" decodes to "&lt;" and not on to "<".
            str.Replace("&amp;", "&");
            return str.ToString();
        }

        /// <summary>
        /// Encodes a string value for Xml
        /// </summary>
        /// <param name="unencodedValue"></param>
        /// <returns></returns>
        public static string XmlEncode(string unencodedValue)
        {
            StringBuilder str = new StringBuilder(unencodedValue);

            // & must be escaped first, otherwise the ampersands added by the other entities would
            // be escaped a second time.
            str.Replace("&", "&amp;");
            str.Replace("<", "&lt;");
            str.Replace(">", "&gt;");
            str.Replace("\"", "&quot;");
            str.Replace("'", "&apos;");
            return str.ToString();
        }
    }
}
