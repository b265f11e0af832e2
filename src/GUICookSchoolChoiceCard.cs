/*
 * Shows the name and description of one lesson and lets the pad start it. While the card is up,
 * the parent picker leaves input focus with it and its Back closes the card before the panel. Pad
 * buttons count only more than five frames after Show and while the game is not paused; the lesson
 * id from Show is passed on to the parent picker.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUICookSchoolChoiceCard : MonoBehaviour
{
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Image thumbnail;

    private int lessonId;
    private int showFrame;

    private bool ButtonsInteractable
    {
        get { return Time.frameCount - showFrame > 5; }
    }

    public GUICookSchoolChoice parent;

    /// <summary>
    /// Reflects the card's own active flag, not whether a parent is visible.
    /// </summary>
    public bool IsShown
    {
        get { return gameObject.activeSelf; }
    }

    public void Show(int lesson)
    {
        gameObject.SetActive(true);
        this.showFrame = Time.frameCount;
        lessonId = lesson;
        // Text comes from localization keys made from the lesson id, the same keys the list
        // elements use.
        nameText.text = Localization.Get("cookschool_lessontitle_" + lessonId);
        descriptionText.text = Localization.Get("cookschool_lessondesc_" + lessonId);
    }

    void Update ()
    {
        if (ButtonsInteractable && !GameManager.Paused)
        {
            if (JoyfulInput.IsJoystickControl)
            {
                // AltClick is checked first, so if both buttons go down in one frame only the
                // challenge runs.
                if(JoyfulInput.GetButtonDown("AltClick", InputLibraryType.JOYSTICK))
                {
                    Challenge();
                }
                else if(JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.JOYSTICK))
                {
                    Tutorial();
                }
            }            
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Tutorial()
    {
        // The parent hides the picker, which also closes this card, before starting the lesson.
        this.parent.StartTutorial(this.lessonId);
    }

    public void Challenge()
    {
        this.parent.StartChallenge(this.lessonId);
    }
}
