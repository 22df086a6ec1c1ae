using UnityEngine;

namespace AdventureMiner
{
    public class DebugOnAwake : MonoBehaviour
    {
        private void Awake()
        {
            #region ConsoleSideDebug
#if !UNITY_EDITOR && UNITY_ANDROID && DEVELOPMENT_BUILD
            PlayerPrefs.SetInt("debug", PlayerPrefs.GetInt("debug", 0) == 0 ? 1 : 0);

            if (PlayerPrefs.GetInt("debug", 0) == 1)
                Debug.Log("Activating Debug. Version: " + Application.version);
#endif

#if DEVELOPMENT_BUILD && !UNITY_EDITOR && !UNITY_ANDROID
            PlayerPrefs.SetInt("debug", PlayerPrefs.GetInt("debug", 0) == 0 ? 1 : 0);

            if (PlayerPrefs.GetInt("debug", 0) == 1)
                Debug.Log("Activating Debug. Version: " + Application.version);
#endif

#if UNITY_EDITOR && !DEVELOPMENT_BUILD && PROD_BUILD

            DebugUtils.debugActive = true;
            Debug.Log("Activating Debug. Version: " + Application.version);
#endif
            #endregion

            #region Super debug
#if DEVELOPMENT_BUILD
            PlayerPrefs.SetInt("debug", 1);
#endif
            #endregion
        }
    }
}
