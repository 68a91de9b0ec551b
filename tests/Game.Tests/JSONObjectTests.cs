/*
 * Parses one JSON text holding a string, a number, a boolean, an array and a null, reads each
 * value through GetField or the indexer, and checks that Print writes the same text back. It also
 * pins down ToString on containers and a field lookup on text that is not JSON.
 */
using Xunit;

namespace Game.Tests
{
    public class JSONObjectTests
    {
        [Fact]
        public void ParsesEveryKindOfValueAndPrintsItBack()
        {
            JSONObject json = new JSONObject("{\"name\":\"pilot\",\"score\":2.5,\"ok\":true,\"packs\":[1,\"two\"],\"none\":null}");

            Assert.Equal(JSONObject.Type.OBJECT, json.type);
            Assert.Equal("pilot", json.GetField("name").str);
            Assert.Equal(2.5f, json["score"].f);
            Assert.True(json["ok"].b);
            Assert.True(json["packs"].IsArray);
            Assert.Equal(1f, json["packs"][0].f);
            Assert.Equal("two", json["packs"][1].ToString());
            Assert.True(json["none"].IsNull);
            Assert.Equal("{\"name\":\"pilot\",\"score\":2.5,\"ok\":true,\"packs\":[1,\"two\"],\"none\":null}", json.Print());
        }

        [Fact]
        public void ToStringWritesScalarsPlainAndContainersThroughMiniJson()
        {
            JSONObject json = new JSONObject("{\"a\":[true,3]}");

            // Inside the array each scalar comes out as a quoted string, and the whole array is
            // then embedded as one escaped string value.
            Assert.Equal("{\"a\":\"[\\\"true\\\",\\\"3\\\"]\"}", json.ToString());
            Assert.Null(new JSONObject("not json").GetField("a"));
        }
    }
}
