/*
 * Moves a Rigidbody on the ground plane from a VariableJoystick input every physics step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
 
public class JoystickPlayerExample : MonoBehaviour
{
    public float speed;
    public VariableJoystick variableJoystick;
    public Rigidbody rb;
    
    public void FixedUpdate()
    {
        Vector3 direction = Vector3.forward * variableJoystick.Vertical + Vector3.right * variableJoystick.Horizontal;
        // Normalizing gives a tilted stick full speed, while zero input stays zero.
        direction = direction.normalized;
 
        rb.velocity = direction * speed * Time.fixedDeltaTime;
    }
}
