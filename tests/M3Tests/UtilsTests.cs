/*
 * Checks the SelviNex.M3Utils helpers by their outputs: JSON and XML serialization extensions, the
 * MD5 and HMAC-SHA1 helpers, XML escaping and KeyedItemCollection. Each test builds its inputs
 * inline and compares them with fixed expected strings.
 */
using System.Xml;
using SelviNex.M3Utils;
using Xunit;

namespace M3Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// The smallest IKeyedItem: Key is what KeyedItemCollection looks items up by, and Text
        /// tells the stored versions apart.
        /// </summary>
        class Item : IKeyedItem
        {
            public string Key { get; set; }
            public string Text { get; set; }
        }

        [Fact]
        public void JsonAndXmlConversionsRoundTrip()
        {
            var pair = new NVPair { Name = "a<b", Value = "1" };
            string json = pair.ToJson();
            Assert.Equal("{\"Name\":\"a\\u003cb\",\"Value\":\"1\"}", json);
            Assert.Equal("a<b", json.FromJson<NVPair>().Name);
            Assert.Null("".FromJson<NVPair>());
            Assert.Equal("1", pair.ToXml().FromXml<NVPair>().Value);
            // With the declaration omitted, the output starts at the root element, and < in a
            // value is written as &lt;.
            string xml = pair.ToXml(new XmlWriterSettings { OmitXmlDeclaration = true });
            Assert.StartsWith("<NVPair ", xml);
            Assert.EndsWith("><Name>a&lt;b</Name><Value>1</Value></NVPair>", xml);
            // ToEncodedXml escapes the serialized XML once more, so it equals XmlEncode of the
            // plain output.
            Assert.Equal(Xml.XmlEncode(xml), pair.ToEncodedXml(new XmlWriterSettings { OmitXmlDeclaration = true }));
        }

        [Fact]
        public void HashesMatchKnownValues()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Encryption.EncryptMD5("abc"));
            Assert.Equal("3nybhbi3iqa8ino29wqQcBydtNk=", Encryption.ComputeHMACSHA1("key", "The quick brown fox jumps over the lazy dog", true));
        }

        [Fact]
        public void XmlEscapingRoundTrips()
        {
            Assert.Equal("&lt;a &amp; &quot;b&quot; &apos;c&apos;&gt;", Xml.XmlEncode("<a & \"b\" 'c'>"));
            // XmlEncode escapes entities already in its input, so decoding returns them as literal
            // text, not as the characters they name.
            Assert.Equal("&lt; &quot; &apos;", Xml.XmlDecode(Xml.XmlEncode("&lt; &quot; &apos;")));
        }

        [Fact]
        public void SetItemByKeyReplacesInPlaceOrAdds()
        {
            var items = new KeyedItemCollection<Item>();
            items.SetItemByKey("a", new Item { Key = "a", Text = "1" });
            items.SetItemByKey("b", new Item { Key = "b", Text = "2" });
            // Setting an existing key replaces that item where it sits: the count stays 2, and "a"
            // is still at index 0, now with Text "3".
            items.SetItemByKey("a", new Item { Key = "a", Text = "3" });
            Assert.Equal(2, items.Count);
            Assert.Equal("3", items[0].Text);
            Assert.Equal("2", items["b"].Text);
        }
    }
}
