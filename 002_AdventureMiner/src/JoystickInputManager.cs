/*
 * Exposes the scene's joystick through static methods and relays its press and release events to
 * static actions that other code can subscribe to. Awake keeps the first instance as the shared
 * one. It also subscribes to level events, so the joystick object is shown when a level starts and
 * hidden on success or failure. OnDestroy removes every subscription that Awake adds.
 */
using UnityEngine;
public class JoystickInputManager : MonoBehaviour
{
    [SerializeField] private Joystick joystick;
    public static JoystickInputManager instance;
    public static System.Action onPointerDown;
    public static System.Action onPointerUp;
    
    void Awake()
    {
        if (instance == null)
        {
            //if not, set instance to this
            instance = this;
        }
        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of this manager.
            Destroy(gameObject);
        }
        GameController.onLevelSuccess += DisableJoystick;
        GameController.onLevelFailed += DisableJoystick;
        GameController.onLevelStarted += EnableJoystick;
        joystick.OnPointerDownEvent += OnPointerDown;
        joystick.OnPointerUpEvent += OnPointerUp;
    }
    private void OnDestroy()
    {
        GameController.onLevelSuccess -= DisableJoystick;
        GameController.onLevelFailed -= DisableJoystick;
        GameController.onLevelStarted -= EnableJoystick;
        joystick.OnPointerDownEvent -= OnPointerDown;
        joystick.OnPointerUpEvent -= OnPointerUp;
    }
    private void OnPointerUp()
    {
        // The null check skips the call when nothing has subscribed.
        if (onPointerUp != null) onPointerUp();
    }
    private void OnPointerDown()
    {
        if (onPointerDown != null) onPointerDown();
    }
    public static bool HasInput()
    {
        if (instance != null)
        {
            Vector2 input = instance.joystick.Direction;
            // Any nonzero component counts as input, so even a tiny drag reports true.
            return input.x != 0f || input.y != 0f;
        }
        return false;
    }
    public static Vector2 GetInput()
    {
        if (instance != null)
        {
            return instance.joystick.Direction;
        }
        // Returns zero when there is no instance, which matches HasInput returning false.
        return Vector2.zero;
    }

    public void EnableJoystick()
    {
        // Acts on the shared instance's object, not necessarily the object this method was called
        // on.
        instance.gameObject.SetActive(true);
    }
    public void DisableJoystick()
    {
        instance.gameObject.SetActive(false);
    }
}
