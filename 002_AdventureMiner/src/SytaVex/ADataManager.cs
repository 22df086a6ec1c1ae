using UnityEngine;

namespace SytaVex
{
    /// <summary>
    /// Typed key-value store. Each getter takes a key and a fallback, and each setter takes a key
    /// and a value.
    /// </summary>
    public class ADataManager : YCBehaviour
    {
        private int _version;
        private string _prefix;

        public ADataManager(string p = "", int v = 1)
        {
        }

        public string GetKey(string key)
        {
            return null;
        }
        public bool HasKey(string key)
        {
            bool value = default;
            return value;
        }

        public void DeleteAll(bool forceDeletion = false)
        {
        }
        public void DeleteKey(string key)
        {
        }
        public void ForceSave()
        {
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            int value = default;
            return value;
        }
        public void SetInt(string key, int value)
        {
        }
        public bool GetBool(string key, bool defaultValue = false)
        {
            bool value = default;
            return value;
        }
        public void SetBool(string key, bool value)
        {
        }
        public float GetFloat(string key, float defaultValue = 0F)
        {
            float value = default;
            return value;
        }
        public void SetFloat(string key, float value)
        {
        }
        public string GetString(string key, string value = "")
        {
            return null;
        }
        public void SetString(string key, string value)
        {
        }

        /// <summary>
        /// The object and array fallbacks are text, "{}" and "[]", not T values.
        /// </summary>
        public T GetObject<T>(string key, string value = "{}") where T : class
        {
            return null;
        }
        public void SetObject<T>(string key, T value)
        {
        }

        public T[] GetArray<T>(string key, string value = "[]")
        {
            return null;
        }

        public void SetArray<T>(string key, T[] value)
        {
        }
    }
}
