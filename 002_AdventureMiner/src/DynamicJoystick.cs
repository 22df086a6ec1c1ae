/*
 * Shows the joystick background only while it is pressed and, when a drag goes past the move
 * threshold, shifts the background toward the pointer before the base Joystick handles the input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicJoystick : Joystick
{
    [SerializeField] private float moveThreshold;
    public float MoveThreshold { get { return moveThreshold; } set { moveThreshold = Mathf.Abs(value); } }
    protected override void Start()
    {
        // Start overrides any serialized threshold with zero, so any nonzero magnitude moves the
        // background.
        MoveThreshold = 0.0f;
        base.Start();
        background.gameObject.SetActive(false);
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        background.gameObject.SetActive(true);
        base.OnPointerDown(eventData);
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        background.gameObject.SetActive(false);
        base.OnPointerUp(eventData);
    }
    protected override void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude > moveThreshold)
        {
            // For example, magnitude 1.5, threshold 1, normalised (1,0) and radius (100,100) shift
            // the background by (50,0).
            Vector2 difference = normalised * (magnitude - moveThreshold) * radius;
            background.anchoredPosition += difference;
        }
        base.HandleInput(magnitude, normalised, radius, cam);
    }
}
