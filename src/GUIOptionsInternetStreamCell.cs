/*
 * Backs one editable row in the internet radio stream list, holding a URL and a display name in an
 * InternetStreamField that the list menu reads when saving. Input edits write straight into that
 * field, SetStart fills it from saved data, and Delete and the drag handlers forward to the menu
 * through its static main reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIOptionsInternetStreamCell : MonoBehaviour
{
    /// <summary>
    /// For linking with editor
    /// </summary>
    public InputField Link, OwnName;
    public InternetStreamField current;
    public bool IsEmpty = false;
    private void Start()
    {
        current = new InternetStreamField();
        // A fresh cell gets a name of a single line break, which trims to empty, so a row left
        // unnamed is saved as NONE.
        current.Name = "\n";
        Link.onValueChanged.AddListener(LinkChange);
        OwnName.onValueChanged.AddListener(OwnNameChange);

        (Link.placeholder as Text).text = Localization.Get("internet_cell_enter_url");
        (OwnName.placeholder as Text).text =Localization.Get("internet_cell_enter_name");
    }

    private void LinkChange(string s)
    {
        current.URL = s;
        // IsEmpty is only ever cleared in this class; the menu's Save skips cells whose IsEmpty is
        // true.
        IsEmpty = false;
    }

    private void OwnNameChange(string s)
    {
        current.Name = s;
    }

    public void SetStart(string _link, string _ownName)
    {
        StartCoroutine(WaitForDefaultValue(_link, _ownName));
    }
    IEnumerator WaitForDefaultValue(string _link, string _ownName)
    {
        // Values are applied at the end of the frame. Once Start has attached the listeners,
        // assigning the input texts also fires LinkChange and OwnNameChange, which write the same
        // values back into current.
        yield return new WaitForEndOfFrame();
        IsEmpty = false;
        current = new InternetStreamField();
        current.URL = _link;
        current.Name = _ownName;
        Link.text = _link;
        OwnName.text = _ownName;
    }
    public void Delete()
    {
        // Removing from the menu list first keeps Save and RefreshList from reaching a destroyed
        // cell.
        GUIOptionsRadioInternet.main.StreamList.Remove(this);
        Destroy(gameObject);
    }

    [System.Obsolete]
    public void OnDraging()
    {
        if (!GUIOptionsRadioInternet.main.MouseInField)
        {
            return;
        }
        GUIOptionsRadioInternet.main.ShowSuggestPosition(this, Input.mousePosition);
    }
    [System.Obsolete]
    public void OnStartDrag()
    {
        GUIOptionsRadioInternet.main.OnBeginCellDrag(this, transform.position);
    }
    [System.Obsolete]
    public void OnEndDrag()
    {
        GUIOptionsRadioInternet.main.CellPositionChanged(this);
    }

    public void DragStart()
    {
        GUIOptionsRadioInternet.main.DragStart(this, transform.position);
    }

    public void OnDrag()
    {
        GUIOptionsRadioInternet.main.OnDrag(this, Input.mousePosition);
    }

    public void DragEnd()
    {
        GUIOptionsRadioInternet.main.DragEnd(this, transform.position);
    }

}
