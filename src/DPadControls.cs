using UnityEngine;

/// <summary>
/// The DPadControlls handles different inpute(controller) to make simpler interface to check it.
/// </summary>
public class DPadControls : MonoBehaviour {

	Vector2 previous;
	public Vector2 current;

    public MonoBehaviour ControlHolder;
    
    // Update is called once per frame
    void Update () {

        // previous must be taken before reading new input so GetKeyDown sees the change between
        // frames.
        previous = current;
        float x = JoyfulInput.GetAxis("DPadX", InputLibraryType.JOYSTICK);
        
        // For developmental reasons
        if(x == 0) {
            // Keyboard keys are used only when the pad axis reads zero, and count for one frame
            // only.
            if(Input.GetKeyDown(KeyCode.J)) {
                x = -1;
            }
            if(Input.GetKeyDown(KeyCode.L)) {
                x = 1;
            }
        }

        float y = JoyfulInput.GetAxis("DPadY", InputLibraryType.JOYSTICK);
        // For developmental reasons
        if (y == 0) {
            if (Input.GetKeyDown(KeyCode.K)) {
                y = -1;
            }
            if (Input.GetKeyDown(KeyCode.I)) {
                y = 1;
            }
        }
        
		current = new Vector2(x, y);
    }

	/// <summary>
	/// Determines whether given key is down, meaning that the key on pad was just pressed.
	/// </summary>
	/// <returns><c>true</c> if the given key was pressed; otherwise, <c>false</c>.</returns>
	/// <param name="key">Key which was pressed.</param>
	public bool GetKeyDown(DPadKey key)
    {
        switch (key)
        {
            case DPadKey.Left:
                // True only on the frame the axis crosses from non-negative to negative.
                return previous.x >= 0 && current.x < 0;
            case DPadKey.Right:
                return previous.x <= 0 && current.x > 0;
            case DPadKey.Down:
                return previous.y >= 0 && current.y < 0;
            case DPadKey.Up:
                return previous.y <= 0 && current.y > 0;
            default:
                return false;
        }
    }


    public bool GetSpecialDown() {
        // Physical joystick button 2 or M.
        return Input.GetKeyDown("joystick 1 button 2") || Input.GetKeyDown(KeyCode.M);
    }

}
