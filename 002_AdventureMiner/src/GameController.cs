using System;
using System.Collections.Generic;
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

    /// <summary>
    /// The special pickaxe skins the player has, and each skin's effect (as a SpecialEffectType number).
    /// </summary>
    public List<int> StackedPickaxeIndexList = new List<int>();
    public List<int> PickaxeTypeShiftumbers = new List<int>();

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
