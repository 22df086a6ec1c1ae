using System;
using UnityEngine;

/// <summary>
/// Starts the level when the scene starts and tells whoever listens.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance { get; private set; }
    public static Action onLevelStarted;
    public static Action onLevelSuccess;
    public static Action onLevelFailed;
    public static bool canTrigger = true;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        canTrigger = true;
        onLevelStarted?.Invoke();
    }
}
