/*
 * Window for choosing a slicing mode and confirming it. ChooseSlicing maps a command string either
 * to one of three choice buttons or to TryGo. ChooseButton fires Chosen or Unchosen animator
 * triggers and moves the event system selection onto the chosen button. TryGo closes the window,
 * changes the cursor and sets goSemaphore to 2, and OpenWindow resets it to 0. In Update, AltClick
 * confirms and RightClick closes, except while the game is paused.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GUISlicingWindow : GUIGenericWindow
{
    public GameObject slicingControlls;
    public GameObject slicingButtons;
    public GameObject choiceButtons;
    public GameObject goButton;
    [SerializeField]
    private Button sliceButton;
    [SerializeField]
    private Button stripeButton;
    [SerializeField]
    private Button cubeButton;
    [HideInInspector]
    public GameObject gui;
    [SerializeField]
    private List<Animator> choiceButtonsAnimators;
    [SerializeField]
    private List<Button> buttons = new List<Button>();

    private KnifeBetter knifeBetter;

    /// <summary>
    /// Public flag: 0 after OpenWindow, 2 after TryGo; nothing in this class reads it.
    /// </summary>
    public int goSemaphore = 0;
    public bool limitSlicingPossibilities = true;
    public Text weaponName;
    public Text weaponDurabilty;

    public void ChooseSlicing(string choice)
    {
        int chosen = 0;
        switch (choice)
        {
            case "SLIC":
                chosen = ChooseButton(0);
                break;
            case "STRI":
                chosen = ChooseButton(1);
                break;
            case "CUBE":
                chosen = ChooseButton(2);
                break;
            case "GO":
                TryGo();
                break;
        }
    }
    public void TryGo()
    {
        CloseWindow();
        KitchenInput.Me.SetCursor(true, false);
        goSemaphore = 2;
    }

    /// <summary>
    /// Returns the index actually chosen, or -1 when nr is out of range or no button is
    /// interactable. The select flag only controls whether the event system selection moves.
    /// </summary>
    private int ChooseButton(int nr, bool select = true)
    {
        if (nr < 0 || nr > 2)
            return -1;
        //Skip non-interactable buttons until an interactable one is found
        if (buttons.Any(b => b.interactable))
        {
            // Walks forward cyclically using modulo 3; for example, nr 2 with button 2 disabled
            // and button 0 enabled gives 0.
            while (!buttons[nr].interactable) { nr = (nr + 1) % 3; }
        }
        else
        {
            nr = -1;
        }

        // Both triggers are reset on every animator before one is set, so a trigger left from an
        // earlier choice cannot fire. When nr is -1, every animator gets Unchosen.
        for (int i = 0; i < choiceButtonsAnimators.Count; i++)
        {
            choiceButtonsAnimators[i].ResetTrigger("Chosen");
            choiceButtonsAnimators[i].ResetTrigger("Unchosen");
            if (i == nr)
            {
                choiceButtonsAnimators[i].SetTrigger("Chosen");
            }
            else
            {
                choiceButtonsAnimators[i].SetTrigger("Unchosen");
            }

        }

        if (nr == -1)
            return nr;

        // The selection target is the animator's object at the same index, so
        // choiceButtonsAnimators and buttons must line up index by index.
        if (select && GUIKitchen.Me.eventSystem.currentSelectedGameObject != choiceButtonsAnimators[nr].gameObject)
            GUIKitchen.Me.eventSystem.SetSelectedGameObject(choiceButtonsAnimators[nr].gameObject);

        return nr;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // Deactivating the object also stops Update, so the window ignores input until OpenWindow
        // activates it again.
        gameObject.SetActive(false);
    }

    private void Start()
    {
        // Highlights the first interactable choice, starting the search at the slice button.
        ChooseButton(0);
    }



    void Update()
    {
        if (GameManager.Paused)
        {
            return;
        }

        if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.BOTH))
        {
            TryGo();
        }

        if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH))
        {
            CloseWindow();
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        KitchenInput.Me.SetCursor(false, true);
        goSemaphore = 0;
        gameObject.SetActive(true);
        slicingControlls.SetActive(true);
    }
}
