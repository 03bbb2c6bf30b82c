// Stand-in for SimpleJson: DeserializeObject hands on to LitJson's JsonMapper.
namespace SimpleJson
{
    public static class SimpleJson
    {
        public static T DeserializeObject<T>(string json) => LitJson.JsonMapper.ToObject<T>(json);
    }
}
