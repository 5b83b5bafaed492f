using NiceJson;

namespace uxLib.AppConfigurator
{
    /// <summary>
    /// An application configuration: a JSON object of settings.
    /// </summary>
    public class AppConfig
    {
        private readonly JsonNode _json;

        public AppConfig(string json)
        {
            _json = JsonNode.ParseJsonString(json);
        }

        public JsonNode ToJson()
        {
            return _json;
        }
    }
}
