/*
 * Stores typed values in PlayerPrefs under keys built from a prefix, the key and a version, and
 * encodes objects and arrays as JSON through JsonUtility. Each setter also records its full key in
 * a newline-separated list under the store's own "__keys" entry. DeleteAll reads that list to
 * remove only this store's values; getters read without recording. ForceSave writes pending
 * changes to disk through PlayerPrefs.Save.
 */
using UnityEngine;

namespace SytaVex
{
    public class ADataManager : YCBehaviour
    {
        private int _version;
        private string _prefix;

        public ADataManager(string p = "", int v = 1)
        {
            _prefix = p;
            _version = v;
        }

        /// <summary>
        /// The stored key: the prefix, the key and the version, so each version keeps its own values.
        /// </summary>
        public string GetKey(string key)
        {
            // For example, prefix "hero_", key "gold" and version 2 give "hero_gold_v2".
            return _prefix + key + "_v" + _version;
        }
        public bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(GetKey(key));
        }

        /// <summary>
        /// Deletes the keys this store wrote, or every saved value when forced.
        /// </summary>
        public void DeleteAll(bool forceDeletion = false)
        {
            if (forceDeletion)
            {
                PlayerPrefs.DeleteAll();
                return;
            }
            // Empty entries come from the trailing newline. Keys removed with DeleteKey stay in
            // the list, and deleting a missing key does nothing.
            foreach (string key in PlayerPrefs.GetString(GetKey("__keys"), "").Split('\n'))
                if (key != "")
                    PlayerPrefs.DeleteKey(key);
            PlayerPrefs.DeleteKey(GetKey("__keys"));
        }
        public void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(GetKey(key));
        }
        public void ForceSave()
        {
            PlayerPrefs.Save();
        }

        // Remembers each key written, for DeleteAll
        private string Written(string key)
        {
            string keys = PlayerPrefs.GetString(GetKey("__keys"), "");
            // Wrapping both sides in newlines matches whole entries only, so "gold_v1" is not
            // found inside "bgold_v1".
            if (!("\n" + keys + "\n").Contains("\n" + GetKey(key) + "\n"))
                PlayerPrefs.SetString(GetKey("__keys"), keys + GetKey(key) + "\n");
            return GetKey(key);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(GetKey(key), defaultValue);
        }
        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(Written(key), value);
        }
        public bool GetBool(string key, bool defaultValue = false)
        {
            // Stored as 1 or 0; any stored value other than 1 reads as false.
            return GetInt(key, defaultValue ? 1 : 0) == 1;
        }
        public void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }
        public float GetFloat(string key, float defaultValue = 0F)
        {
            return PlayerPrefs.GetFloat(GetKey(key), defaultValue);
        }
        public void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(Written(key), value);
        }
        public string GetString(string key, string value = "")
        {
            return PlayerPrefs.GetString(GetKey(key), value);
        }
        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(Written(key), value);
        }

        /// <summary>
        /// A missing key parses the default JSON, which for "{}" gives an object whose fields keep
        /// their defaults.
        /// </summary>
        public T GetObject<T>(string key, string value = "{}") where T : class
        {
            return JsonUtility.FromJson<T>(GetString(key, value));
        }
        public void SetObject<T>(string key, T value)
        {
            SetString(key, JsonUtility.ToJson(value));
        }

        public T[] GetArray<T>(string key, string value = "[]")
        {
            return JsonUtility.FromJson<T[]>(GetString(key, value));
        }

        public void SetArray<T>(string key, T[] value)
        {
            SetString(key, JsonUtility.ToJson(value));
        }
    }
}
