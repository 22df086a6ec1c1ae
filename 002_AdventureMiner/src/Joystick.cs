using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen stick. A press or drag inside the background turns the pointer's offset from the
/// background's centre into a direction of length at most 1 (per axis, in background radii);
/// releasing it centres the stick.
/// </summary>
public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public event Action OnPointerDownEvent;
    public event Action OnPointerUpEvent;
    public event Action OnJoystickStart;

    [SerializeField] protected RectTransform background;
    [SerializeField] private RectTransform handle;
    [SerializeField] private float deadZone;
    [SerializeField] private AxisOptions axisOptions = AxisOptions.Both;

    private Vector2 input = Vector2.zero;

    public float Horizontal { get { return input.x; } }
    public float Vertical { get { return input.y; } }
    public Vector2 Direction { get { return input; } }

    protected virtual void Start()
    {
        Center();
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        OnPointerDownEvent?.Invoke();
        OnJoystickStart?.Invoke();
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 radius = background.sizeDelta / 2f;
        Vector2 offset = eventData.position - (Vector2)background.position;
        input = new Vector2(offset.x / radius.x, offset.y / radius.y);
        if (axisOptions == AxisOptions.Horizontal)
            input.y = 0f;
        else if (axisOptions == AxisOptions.Vertical)
            input.x = 0f;
        HandleInput(input.magnitude, input.normalized, radius, eventData.pressEventCamera);
        if (handle != null)
            handle.anchoredPosition = input * radius;
    }

    protected virtual void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude <= deadZone)
            input = Vector2.zero;
        else if (magnitude > 1f)
            input = normalised;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        Center();
        OnPointerUpEvent?.Invoke();
    }

    /// <summary>
    /// Centres the stick and gives the background its normal size back.
    /// </summary>
    public void Restart()
    {
        Center();
        background.localScale = Vector3.one;
    }

    private void Center()
    {
        input = Vector2.zero;
        if (handle != null)
            handle.anchoredPosition = Vector2.zero;
    }
}
