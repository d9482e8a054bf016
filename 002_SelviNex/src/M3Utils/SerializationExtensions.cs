using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SelviNex.M3Utils
{
    public static class SerializationExtensions
    {
        /// <summary>
        /// Conversion from json text to object
        /// </summary>
        /// <param name="json"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T FromJson<T>(this string json)
        {
            // Null or empty input returns default(T): null for reference types, zero-like values
            // for structs.
            if (! string.IsNullOrEmpty(json))
            {
                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                {
                    var serializer = new DataContractJsonSerializer(typeof(T));
                    return (T)serializer.ReadObject(ms);
                }
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Conversion from an object to Json as browser compatible string (typical use case)
        /// Uses the <see cref="JavaScriptSerializer"/> as the serializer.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToJson(this object obj)
        {
            // Null selects the serializer without a type resolver, so no type information is
            // emitted.
            return ToJson(obj, null);
        }

        /// <summary>
        /// Conversion from an object to Json as browser compatible string (typical use case)
        /// Uses the <see cref="JavaScriptSerializer"/> as the serializer.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="jsTypeResolver"></param>
        /// <returns></returns>
        public static string ToJson(this object obj, JavaScriptTypeResolver jsTypeResolver)
        {
            JavaScriptSerializer serializer;
            if (jsTypeResolver != null)
            {
                serializer = new JavaScriptSerializer(jsTypeResolver);
            }
            else
            {
                serializer = new JavaScriptSerializer();
            }
            StringBuilder builder = new StringBuilder();
            serializer.Serialize(obj, builder);
            return builder.ToString();
        }



        /// <summary>
        /// Conversion from XML text to a type, with surrogate
        /// </summary>
        /// <param name="xml"></param>
        /// <typeparam name="T">type for conversion</typeparam>
        public static T FromXml<T>(this string xml, System.Type surrogateType)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    XmlDictionaryReaderQuotas localReaderQuotas = new XmlDictionaryReaderQuotas();
                    // Raises the string-length quota from its default so long text elements do not
                    // make the read fail.
                    localReaderQuotas.MaxStringContentLength = System.Int32.MaxValue;
                    var reader = XmlDictionaryReader.CreateTextReader(ms, Encoding.UTF8, localReaderQuotas, null);
                    DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                    return (T)serializer.ReadObject(reader);
                }
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Conversion from XML text to a type, with no surrogate
        /// </summary>
        /// <param name="xml"></param>
        /// <typeparam name="T">type for conversion</typeparam>
        public static T FromXml<T>(this string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    XmlDictionaryReaderQuotas localReaderQuotas = new XmlDictionaryReaderQuotas();
                    localReaderQuotas.MaxStringContentLength = System.Int32.MaxValue;
                    var reader = XmlDictionaryReader.CreateTextReader(ms, Encoding.UTF8, localReaderQuotas, null);
                    DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                    return (T)serializer.ReadObject(reader);
                }
            }
            else
            {
                return default(T);
            }
        }


        /// <summary>
        /// Conversion from an object to Xml as an encoded string (typical use case)
        /// Uses the <see cref="DataContractSerializer"/> as the serializer.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToEncodedXml(this object obj)
        {
            // Produces DataContract XML, then escapes it so it can sit inside another XML text
            // node.
            return Xml.XmlEncode(obj.ToXml());
        }

        /// <summary>
        /// Conversion from an object to Xml as an encoded string
        /// Uses the <see cref="XmlSerializer"/> as the serializer.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static string ToEncodedXml(this object obj, XmlWriterSettings settings)
        {
            // Unlike the overload above, this uses XmlSerializer, so the element names and layout
            // differ for the same object.
            return Xml.XmlEncode(obj.ToXml(settings));
        }

        /// <summary>
        /// Conversion from an object to Xml as a string
        /// Uses the <see cref="DataContractSerializer"/> as the serializer.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToXml(this object obj)
        {
            using (var ms = new MemoryStream())
            {
                // The type must be serialisable by DataContractSerializer; obj being null throws
                // on GetType.
                var dcs = new DataContractSerializer(obj.GetType());
                dcs.WriteObject(ms, obj);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Conversion from an object to Xml as a string
        /// Uses the <see cref="XmlSerializer"/> as the serializer.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static string ToXml(this object obj, XmlWriterSettings settings)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            XmlWriter writer;
            if (settings != null)
            {
                // The writer is never flushed or disposed, so output still buffered in it may be
                // missing from sb.
                writer = XmlWriter.Create(sb, settings);
            }
            else
            {
                writer = XmlWriter.Create(sb);
            }
            xmlSerializer.Serialize(writer, obj);
            return sb.ToString();
        }

    }
}
