/*
 * Each physics step, drives the player's facing, movement animation and movement particles from
 * the joystick. Whenever a level starts, it resets the character to the pose it had at Awake.
 * Walking is gated by canWalk: level start turns it on and Stop turns it off. Animator helpers do
 * nothing, or return defaults, when no animator is set, and SetAnimator can swap the animator at
 * runtime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PlayerCharacterController : MonoBehaviour
{
    public static System.Action onCharacterReset;
    [SerializeField] private float moveSpeed;
    [SerializeField] private bool canWalk;
    [Space(5)]
    [SerializeField] private Animator animator;
    [SerializeField] private Rigidbody rigidBody; 
    [SerializeField] private ParticleSystem movementParticles;

    /// <summary>
    /// Captured in Awake so that OnStartLevel can return the character to its starting pose for
    /// each level.
    /// </summary>
    private Vector3 originalPosition;
    private Quaternion originalRotation;

    public GameObject Model { get; set; }
    public GameObject PickaxeModel { get; set; }
    public Renderer ModelRenderer { get; set; }
    public Renderer SecondModelRenderer { get; set; }
    public List<GameObject> PowerEffects { get; set; }
    public List<GameObject> ReachEffects { get; set; }
    public Dictionary<Image, (Material material, bool isEffectMeshRenderer)> MaterialDict { get; set; }

    /// <summary>
    /// True while the mining animation is still playing.
    /// </summary>
    public bool IsMining
    {
        get
        {
            if (animator == null) return false;
            AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
            // normalizedTime counts completed loops, so a value below 1 means the first pass of
            // the clip has not finished. Any other state reads as not mining.
            return state.IsName("Mining Animation") && state.normalizedTime < 1f;
        }
    }

    private void Awake()
    {
        originalPosition = transform.position;
        originalRotation = transform.rotation;
        GameController.onLevelStarted += OnStartLevel;
    }

    private void OnDestroy()
    {
        GameController.onLevelStarted -= OnStartLevel;
    }
    public void SetAnimator(Animator animator)
    {
        this.animator = animator;
    }
    /// <summary>
    /// Called every physics step
    /// </summary>
    public void FixedUpdate()
    {
        
        if (canWalk)
        {
            if (JoystickInputManager.HasInput())
            {
                Vector2 joystickDirectionInput = JoystickInputManager.GetInput();
                float magnitude = joystickDirectionInput.magnitude;

                // Right (1,0) gives an angle of 0 and a target yaw of -90; up (0,1) gives 90 and a
                // yaw of -180. RotateTowards turns at most 7.5 degrees per step, so the character
                // turns gradually.
                float angle = Mathf.Atan2(joystickDirectionInput.y, joystickDirectionInput.x) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0, -90 - angle, 0), 7.5f);
                // Passes the stick magnitude rather than a fixed value, so the animator sees how
                // far the stick is pushed.
                animator.SetFloat("move", magnitude);
                // Starts the particles only when they are stopped, so they are not restarted every
                // step.
                if(!movementParticles.isPlaying)movementParticles.Play();
            }
            else
            {
                animator.SetFloat("move", 0);
                if (movementParticles.isPlaying) movementParticles.Stop();
            }
        }
        else
        {
            // With walking off, the character is held idle even if the joystick has input.
            animator.SetFloat("move", 0);
            if (movementParticles.isPlaying) movementParticles.Stop();
        }
    }
    /// <summary>
    /// Triggered when level starts
    /// </summary>
    private void OnStartLevel()
    {
        transform.position = originalPosition;
        transform.rotation = originalRotation;
        SetCanWalk(true);
        // Raised after the reset, so listeners see the start pose with walking already enabled.
        onCharacterReset?.Invoke();
    }
    // The interact button calls this: the player interacts with what he stands at
    public void Interact()
    {
        // Only forwards to the shared interact event; nothing happens if no one has subscribed.
        AdventureMiner.InputManager.OnInteract?.Invoke();
    }

    /// <summary>
    /// Sets the state of the character
    /// </summary>
    public void SetCanWalk(bool value)
    {
        canWalk = value;
    }
    public void Stop()
    {
        SetCanWalk(false);
    }
    public void SetSpeed(float speed)
    {
        moveSpeed = speed;
    }
    public void StartMiningAnimation()
    {
        if (animator == null) return;
        // Jumps straight to the state with the same name that IsMining checks.
        animator.Play("Mining Animation");
    }
    public float GetAnimatorFloat(string parameter)
    {
        if (animator == null) return 0;
        return animator.GetFloat(parameter);
    }
    public void SetAnimatorFloat(string parameter, float value)
    {
        if (animator == null) return;
        animator.SetFloat(parameter, value);
    }
    public void SetTrigger(string trigger)
    {
        if (animator == null) return;
        animator.SetTrigger(trigger);
    }
    public void SetBool(string id, bool active)
    {
        if (animator == null) return;
        animator.SetBool(id, active);
    }
    
}
