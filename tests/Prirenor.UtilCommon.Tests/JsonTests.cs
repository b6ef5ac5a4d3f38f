/*
 * Checks that the JSON classes parse text into objects and arrays that keep values, key order and
 * escaped characters, and write them back in compact form. Malformed text is rejected in two ways:
 * the parser returns null and clears its out flag, and the constructor throws a JSONException.
 */
using Prirenor.UtilCommon.JSON;
using Xunit;

namespace Prirenor.UtilCommon.Tests
{
    public class JsonTests
    {
        // The forms, queries and REST handlers read and write their definitions as JSONObject and
        // JSONArray text.
        [Fact]
        public void ParsedObjectKeepsValuesOrderAndText()
        {
            var json = new JSONObject("{\"id\": 12, \"name\": \"a \\\"b\\\"\\n\", \"ok\": true, \"rows\": [1, \"x\", null, {\"k\": 2.5}]}");

            Assert.Equal(12, json.getInt("id"));
            Assert.Equal("a \"b\"\n", json.getString("name"));
            Assert.True(json.getBoolean("ok"));
            Assert.Equal(4, json.getJSONArray("rows").length());
            // names() keeps the keys in the order they appear in the text, and ToString writes
            // them back in that order with all whitespace dropped.
            Assert.Equal("id", json.names().getString(0));
            Assert.Equal("{\"id\":12,\"name\":\"a \\\"b\\\"\\n\",\"ok\":true,\"rows\":[1,\"x\",null,{\"k\":2.5}]}", json.ToString());
        }

        [Theory]
        [InlineData("{\"a\": 1")]
        [InlineData("{\"a\" 1}")]
        [InlineData("[1, 2] x")]
        public void InvalidTextIsReported(string text)
        {
            bool valid;
            Assert.Null(JSONParser.ParseJSON(text, out valid));
            Assert.False(valid);
            Assert.Throws<JSONException>(() => new JSONObject(text));
        }
    }
}
