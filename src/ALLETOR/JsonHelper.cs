/*
 * Reformats JSON text with indentation by parsing it into a Newtonsoft token and writing it back
 * out.
 */
namespace ALLETOR
{
    /*
     * Pretty-prints JSON text.
     */
    public static class JsonHelper
    {
        public static string FormatJson(string json)
        {
            return Newtonsoft.Json.Linq.JToken.Parse(json).ToString(Newtonsoft.Json.Formatting.Indented);
        }
    }
}
