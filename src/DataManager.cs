using LitJson;
using UnityEngine;

namespace common
{
    /// <summary>
    /// The game's texts by key, loaded from Resources "doc" on first use, which also loads the gun
    /// and upgrade texts from Resources "weaponDoc" into Config.weaponDoc.
    /// </summary>
    public class DataManager
    {
        private static DataManager _instance;
        public static DataManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DataManager();
                return _instance;
            }
        }

        public JsonData doc;

        private DataManager()
        {
            doc = JsonMapper.ToObject(Resources.Load<TextAsset>("doc").text);
            Config.weaponDoc = JsonMapper.ToObject(Resources.Load<TextAsset>("weaponDoc").text);
        }
    }
}
