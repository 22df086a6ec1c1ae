// Stand-in for MakeItEasy's VariableSaver, which no registry serves: typed stores indexed by key,
// with an optional default, kept like PlayerPrefs (they are PlayerPrefs underneath).
using System;
using UnityEngine;

namespace MakeItEasy.VariableSaver
{
    public sealed class Store<T>
    {
        readonly Func<string, T, T> get;
        readonly Action<string, T> set;
        internal Store(Func<string, T, T> get, Action<string, T> set) { this.get = get; this.set = set; }
        public T this[string key] { get => get(key, default); set => set(key, value); }
        public T this[string key, T defaultValue] => get(key, defaultValue);
    }

    public static class Save
    {
        public static readonly Store<int> Int = new Store<int>(PlayerPrefs.GetInt, PlayerPrefs.SetInt);
        public static readonly Store<float> Float = new Store<float>(PlayerPrefs.GetFloat, PlayerPrefs.SetFloat);
        public static readonly Store<string> String = new Store<string>((k, d) => PlayerPrefs.GetString(k, d ?? ""), PlayerPrefs.SetString);
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
    }
}
