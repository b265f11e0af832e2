/*
 * Fills the language dropdown with native language names and keeps a parallel list of common
 * language ids, so a dropdown index maps to the id set on Localization. When submit opens the
 * dropdown, it captures the list's scrollbar and option toggles. Update then scrolls the list to
 * follow selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class GUISettingsLanguageControl : MonoBehaviour, ISubmitHandler
{
    public Dropdown dropdown;

    private Scrollbar _scrollbar;
    private Toggle[] _toggles;
    private List<string> languageIds = new List<string>();

    private GameObject _lastSelectedGameObject;

    private void Start()
    {
        dropdown.ClearOptions();
        dropdown.onValueChanged.AddListener(OnIndexChange);

        dropdown.AddOptions(LanleTix.Singleton<LanguageManager>.Me.LanguagesInNative);
        languageIds.AddRange(LanleTix.Singleton<LanguageManager>.Me.LanguagesInCommon);

        // IndexOf returns -1 when the current language is not in the list.
        dropdown.value = languageIds.IndexOf(Localization.language);
    }

    private void Update()
    {
        if (_scrollbar != null && _toggles != null && _toggles.Length > 0)
        {
            for (int i = 0; i < _toggles.Length; i++)
            {
                if (GUIKitchen.Me.eventSystem.currentSelectedGameObject == _toggles[i].gameObject
                    && _toggles[i].gameObject != _lastSelectedGameObject)
                {
                    // Scroll position counts down from 1 at the top. With 5 languages, toggle 2
                    // gives 1 - (0.4 + 0.2) = 0.4, while the first and last toggles go straight to
                    // 1 and 0.
                    var part = 1f / languageIds.Count;
                    var currentToggle = part * i;

                    if (i == 0)
                    {
                        _scrollbar.value = 1;
                    }
                    else if (i == _toggles.Length - 1)
                    {
                        _scrollbar.value = 0;
                    }
                    else
                    {
                        _scrollbar.value = 1 - (currentToggle + part);
                    }

                    // Remembered so the scroll is set only when selection moves to a new toggle,
                    // not on every frame.
                    _lastSelectedGameObject = _toggles[i].gameObject;
                }
            }
        }
    }

    public void OnIndexChange(int index)
    {
        if (index > languageIds.Count || index < 0)
        {
            Debug.LogError("No such language id index exists: " + index);
            return;
        }

        Localization.language = languageIds[index];
    }

    public void OnSubmit(BaseEventData eventData)
    {
        // Captured when submit opens the list, because its toggles exist only while the list is
        // shown.
        _scrollbar = GetComponentInChildren<Scrollbar>();
        _toggles = GetComponentsInChildren<Toggle>();
    }
}
