/*
 * Lists callable phonebook entries as buttons, hands the picked entry, or null from the none
 * button, to the caller's delegate, then closes.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class GUIPhoneCallWindow : GUIBasicListWindow
{
    Phone phone;

    public void Show(Phonebook pb, System.Action<PhonebookEntry> pickDelegate, Phone phone)
    {
        OpenWindow();
        this.phone = phone;
        Clear();

        List<PhonebookEntry> entries = pb.GetPossibleEntries();

        foreach (var e in entries)
        {
            // Cloned per iteration, so each button passes its own copy made when the list was
            // built.
            PhonebookEntry inner = e.Clone();
            SpawnButton(Localization.Get(e.Label), () =>
            {
                pickDelegate(inner);
                CloseWindow();
            });
        }

        SpawnButton(Localization.Get("none"), () =>
        {
            pickDelegate(null);
            CloseWindow();
           
        });

        CreateSnakeConnection();
        SelectFirstButton();
    }

    protected override void OnRightClick()
    {
        // Right-click is ignored while the locked stand is locking.
        if (Stand.LockedStand.locking)
            return;

        base.OnRightClick();
    }
}
