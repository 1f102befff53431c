namespace LitJson
{
    public static class JsonParse
    {
        public static JsonData decode(string json)
        {
            return JsonMapper.ToObject(json);
        }

        /// <summary>
        /// Maps a JSON node onto T through JsonMapper, e.g. an array of cards onto UserCardVo[].
        /// </summary>
        public static T GetType<T>(this JsonData data)
        {
            return JsonMapper.ToObject<T>(data.ToJson());
        }
    }
}
