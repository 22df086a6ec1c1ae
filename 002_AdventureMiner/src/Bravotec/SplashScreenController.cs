/*
 * Runs the startup sequence: it hides the loader, raises OnSplashScreenStarted, shows each logo in
 * list order for its own duration, waits secondsAfterLogosToLoad, and raises OnAllLogosShowed. It
 * then shows the loader and, a frame later, saves user data and loads the starting scene by build
 * index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Bravotec.DataControl;
using Bravotec.CustomSceneManagement;
using Bravotec.AnalyticsControl;
using Bravotec.DataControl.UserData;
using Bravotec.Common;

namespace Bravotec
{
    public class SplashScreenController : MonoBehaviour
    {
        /// <summary>
        /// These events are static, so subscribers stay attached across instances until they remove
        /// themselves.
        /// </summary>
        public static Action OnSplashScreenStarted;
        public static Action OnAllLogosShowed;

        [SerializeField]
        private List<SplashLogo> splashLogos;
        [SerializeField]
        private float secondsAfterLogosToLoad;
        [SerializeField]
        private int startingSceneIndex;
        [SerializeField]
        private GameObject screenLoader;

        private void Start() => StartCoroutine(ShowLogos());

        private IEnumerator ShowLogos()
        {
            screenLoader.SetActive(false);

            OnSplashScreenStarted?.Invoke();

            foreach (var splashLogo in splashLogos)
            {
                splashLogo.ShowSplash();
                yield return new WaitForSeconds(splashLogo.timeToShowInSeconds);
                splashLogo.HideSplash();
            }

            yield return new WaitForSeconds(secondsAfterLogosToLoad);

            OnAllLogosShowed?.Invoke();

            screenLoader.SetActive(true);
            yield return null;

            StartCoroutine(LoadFirstScene());
        }

        IEnumerator LoadFirstScene()
        {
            yield return null;

            UserServiceSelector.Instance.UserService.Save();

            // The load is asynchronous; the coroutine resumes once the scene load completes.
            var task = SceneManager.LoadSceneAsync(startingSceneIndex);

            yield return task;
        }
    }
}
