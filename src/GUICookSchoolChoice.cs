/*
 * Shows the cook-school lesson picker: a scrolling list with one element per class from
 * CookSchoolManager, plus a detail card. Show activates the panel, rebuilds the list and stamps
 * the frame; a selection tracker created in Start feeds navigation picks into Select. Input is
 * ignored for five frames after Show, and a lesson starts only when an element is confirmed more
 * than five frames after the selection last changed, so the press that selects an element does not
 * also start it. Back closes the card first and the panel second. Starting a lesson hides the
 * panel without running the caller's hide callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUICookSchoolChoice : MonoBehaviour
{
    public class CookSchoolTracker : GUIScrollSelectionTracker<GUICookSchoolChoiceElement>
    {
        
    }

    [SerializeField]
    private GUICookSchoolChoiceElement elementTemplate;
    [SerializeField]
    private Transform content;

    private bool padControls;

    [SerializeField]
    private Scrollbar scroll;

    private CookSchoolTracker tracker;

    [SerializeField]
    private Button openButton;
    private int showFrame = 0;
    private int selectFrame = 0;

    private List<GUICookSchoolChoiceElement> spawnedElements = new List<GUICookSchoolChoiceElement>();
    private int selectedIndex = -1;
    private GUICookSchoolChoiceElement currentElement;

    public GUICookSchoolChoiceCard card;
    public IdSpriteDictionary classesIcons;

    private Action onHide;

    /// <summary>
    /// True once more than 5 frames have passed since Show, so the press that opened the panel is
    /// not read as apply or back.
    /// </summary>
    private bool ButtonsInteractable
    {
        get { return Time.frameCount - showFrame > 5; }
    }

    /// <summary>
    /// True once more than 5 frames have passed since the selection last changed.
    /// </summary>
    private bool ButtonsApplyiable
    {
        get { return Time.frameCount - selectFrame > 5; }
    }


    private void Start()
    {
        this.tracker = gameObject.AddComponent<CookSchoolTracker>();
        // The tracker may take input focus back only while the detail card is closed.
        this.tracker.RetakeControl = true;
        this.tracker.RetakeControlCondition = () => !card.IsShown;

        // The list is handed over as a function, so the tracker always reads the current list
        // after ReloadElements rebuilds it.
        this.tracker.Init(() => spawnedElements,
            lelem => {
                this.Select(lelem);
            },
            this.scroll);
    }


    private void Select(GUICookSchoolChoiceElement element)
    {
        // A new element resets selectFrame, so the check below fails on that same call: the first
        // click only selects, and clicking the same element again after 5 frames starts its
        // lesson.
        if (this.selectedIndex != element.Index)
        {
            this.selectFrame = Time.frameCount;
            this.selectedIndex = element.Index;
            this.currentElement = element;

            foreach (var obj in spawnedElements)
            {
                obj.SetSelected(obj.Index == this.selectedIndex);
            }
        }

        if (ButtonsApplyiable)
        {
            StartTutorial(this.currentElement.LessonId);
        }
    }

    public void DoAction()
    {
        if (this.currentElement != null && ButtonsApplyiable)
        {
            StartTutorial(this.currentElement.LessonId);
        }

    }

    void Update()
    {
        if (ButtonsInteractable)
        {
            var applyButton = JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.JOYSTICK);
            // Back reacts to pad or keyboard and mouse, while apply listens only to the pad.
            var backButton = (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH) || JoyfulInput.GetButtonDown("Cancel", InputLibraryType.BOTH));

            if (applyButton)
            {
                DoAction();
            }
            if (backButton)
            {
                Back();
            }
        }
        // The open button can be pressed only once an element has been chosen.
        this.openButton.interactable = (currentElement != null);
    }

    private void Back()
    {
        if (card.IsShown)
        {
            card.Close();
        }
        else
        {
            Hide();
        }
    }

    public void Hide()
    {
        card.Close();
        // Resetting the index makes the next click after reopening count as a new selection.
        this.selectedIndex = -1;
        gameObject.SetActive(false);
        if (onHide != null)
        {
            onHide();
        }
    }

    /// <summary>
    /// Like Hide, but the stored hide callback is discarded instead of called, so no caller logic
    /// runs when a lesson starts.
    /// </summary>
    private void ViolentHide()
    {
        card.Close();
        this.selectedIndex = -1;
        gameObject.SetActive(false);
        onHide = null;
    }

    public void ReloadElements()
    {
        foreach(var elem in spawnedElements)
        {
            Destroy(elem.gameObject);
        }
        spawnedElements.Clear();

        var index = 0;
        // Indexes follow the order of the manager's class list, starting at 0 on each reload.
        foreach (CookSchoolClass c in CookSchoolManager.Me.classes)
        {
            var elem = InstantiateElement(c.id, index++);
        }
    }

    private GUICookSchoolChoiceElement InstantiateElement(int lessonId, int index)
    {
        var element = Instantiate(elementTemplate);
        Sprite sprite;
        // A class with no icon entry leaves sprite null and the element shows no thumbnail.
        classesIcons.TryGetValue(lessonId, out sprite);
        element.SetData(lessonId, Select, sprite);
        element.Index = index;
        element.transform.SetParent(content, false);

        // Chains each new element to the one before it through Previous and Next, in list order.
        if (spawnedElements.Count > 0)
        {
            element.Previous = spawnedElements[spawnedElements.Count - 1];
            spawnedElements[spawnedElements.Count - 1].Next = element;
        }

        spawnedElements.Add(element);
        return element;
    }

    public void StartTutorial(int id)
    {
        ViolentHide();
        CookSchoolManager.Me.StartLesson(id);
    }

    public void StartChallenge(int id)
    {
    }



    /// <summary>
    /// Elements are rebuilt on every Show; the given callback replaces any earlier one.
    /// </summary>
    public void Show(Action onHide = null)
    {
        gameObject.SetActive(true);
        ReloadElements();

        showFrame = Time.frameCount;
        this.onHide = onHide;
    }
}
