using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A stick whose behaviour is chosen by its type: fixed (always shown), floating (shown while
/// pressed) or dynamic (shown while pressed, and the background follows the finger past its edge).
/// </summary>
public class VariableJoystick : Joystick
{
    [SerializeField] private JoystickType joystickType = JoystickType.Fixed;

    protected override void Start()
    {
        base.Start();
        background.gameObject.SetActive(joystickType == JoystickType.Fixed);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (joystickType != JoystickType.Fixed)
            background.gameObject.SetActive(true);
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (joystickType != JoystickType.Fixed)
            background.gameObject.SetActive(false);
        base.OnPointerUp(eventData);
    }

    protected override void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (joystickType == JoystickType.Dynamic && magnitude > 1f)
            background.anchoredPosition += normalised * (magnitude - 1f) * radius;
        base.HandleInput(magnitude, normalised, radius, cam);
    }
}
