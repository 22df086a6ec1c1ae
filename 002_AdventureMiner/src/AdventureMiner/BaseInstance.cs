/*
 * Finds a scene object of type T on first access and caches it; a destroyed cached object compares
 * equal to null, so the lookup runs again.
 */
using UnityEngine;

namespace AdventureMiner
{
    public class BaseInstance<T> : MonoBehaviour where T : MonoBehaviour {
        private static T instance;

        public static T Instance {
            get {
                if (instance == null) {
                    instance = FindObjectOfType<T>();
                }

                return instance;
            }
        }
    }
}
