/*
 * Gives each saved data class JSON persistence in PlayerPrefs, keyed by the runtime class name.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace PlayerDataClass
{
    public class ISaveable
    {
        /// <summary>
        /// The whole object is serialized with Json.NET. The key is the type's short name, so two
        /// saveable classes sharing a name would overwrite each other.
        /// </summary>
        public void Save()
        {
            string fieldName = GetType().Name;
            string data = JsonConvert.SerializeObject(this);
            PlayerPrefs.SetString(fieldName, data);
        }

        /// <summary>
        /// Fills the existing instance in place, so defaults survive when no key exists or the
        /// stored text is empty or literally "null". Replace makes collections from the JSON
        /// replace the defaults rather than being merged into them.
        /// </summary>
        public void Load()
        {
            Type type = GetType();
            string fieldName = type.Name;
            if (PlayerPrefs.HasKey(fieldName)) {
                string data = PlayerPrefs.GetString(fieldName);
                if(string.IsNullOrEmpty(data) || data.Equals("null"))
				{
                    Debug.Log("break save data field=" + fieldName + ", value=" + data);
                    return;
                }
                Debug.Log("Load Json Field=" + fieldName + ", String=" + data + ", Type=" + type);
                JsonConvert.PopulateObject(data, this, new JsonSerializerSettings() { ObjectCreationHandling = ObjectCreationHandling.Replace });
            }
			else
			{
                Debug.Log("cannot find load field=" + fieldName);
            }
        }
    }
}
