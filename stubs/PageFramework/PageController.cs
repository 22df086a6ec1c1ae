// Stand-in for UI.PageFramework, which no registry serves: one page controller that shows a page by
// its component type and hides released pages.
using UnityEngine;

namespace UI.PageFramework
{
    public class PageController : MonoBehaviour
    {
        public static PageController Instance { get; private set; }

        void Awake() => Instance = this;

        public void ReleasePage(GameObject page) => page.SetActive(false);

        public void ChangePage<T>() where T : Component
        {
            var page = FindObjectOfType<T>(true);
            if (page != null) page.gameObject.SetActive(true);
        }
    }
}
