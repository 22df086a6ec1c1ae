using CraftingAnims;
using UnityEngine;
 
/// <summary>
/// This uses the OnGUI() function to implement a simple GUI,
/// which allows switching between the 4 different crafters in a scene.
/// To achieve this it uses the CrafterController.
/// </summary>
public class GUIControls : MonoBehaviour
{
    // reference the CrafterController class
    public CrafterController crafterController;
    // booleans for the hide and carry functions
    private bool carryItem, carryToggle;
 
	/// <summary>
    /// Call this function to reset the carried objects back to the players hands, while idle.
    /// </summary>
	public void ResetCarry() {
        // crafterController must be assigned in the Inspector, since this calls it without a null
        // check.
        crafterController.ResetCarried();
        // Clearing the toggle keeps it in step with the reset, so the next toggle starts from the
        // not-carrying state.
        carryToggle = false;
    }
	
    /// <summary>
    /// This function implements and controls the GUI.
    /// This is also where it determines what and how the CrafterController.cs's functions are call.
    /// It also controls each crafters actions based on which is active. 
    /// For what each is animated to do, see each dynamic function inside the <see cref="CrafterController"/> class.
    /// </summary>
    void OnGUI()
    {
        if (GUI.Button(new Rect(25, 25, 150, 30), "Reset Carry"))
            ResetCarry();
        carryItem = GUI.Toggle(new Rect(25, 65, 150, 30), carryToggle, "Carry Item");
        if (carryItem != carryToggle)
        {
            carryToggle = carryItem;
            crafterController.isCarrying = carryToggle;
        }
    }
}
