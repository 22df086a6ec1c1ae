/*
 * Base for menus: showing or hiding one activates or deactivates its whole GameObject, and
 * subclasses may override both.
 */
namespace SytaVex
{
    public abstract class AMenu : YCBehaviour
    {
        public virtual void Display()
        {
            gameObject.SetActive(true);
        }
        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
