/*
 * Builds and edits the options-menu list of internet radio streams, one cell per saved stream, and
 * writes the edited list back to the radio. StreamList order is the display order, and RefreshList
 * copies it into the cells' sibling indices. Dragging takes a cell out of StreamList and moves it
 * under DragParent, while a separator marks the drop slot until DragEnd reinserts the cell there.
 * Cells reach this component through the static main reference set in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class GUIOptionsRadioInternet : MonoBehaviour
{
    public static GUIOptionsRadioInternet main;
    public GUIOptionsInternetStreamCell StreamCell;
    public GameObject CellSeparator;
    [SerializeField]
    private GameObject movingAddButton;
    [SerializeField]
    private GameObject staticAddButton;
    [SerializeField]
    private GameObject staticAddButton0;
    /// <summary>
    /// All list
    /// </summary>
    public List<GUIOptionsInternetStreamCell> StreamList = new List<GUIOptionsInternetStreamCell>();

    public RadioInternetMenager radio;
    public GameObject ViewportContent;
    public GameObject Viewport;
    /// <summary>
    /// Wich streams are working
    /// </summary>
    bool[] StreamWorking;

    public Button SaveButton;
    private void Start()
    {
        main = GetComponent<GUIOptionsRadioInternet>();
    }
    private void OnDisable()
    {
        foreach (var cell in StreamList)
            Destroy(cell.gameObject);
        StreamList.Clear();
        StopAllCoroutines();
    }
    private bool CheckingWebsites;
    private void Update()
    {
        // Example: no cells shows only the first static button, one to five cells show the moving
        // button, and six or more show the other static button.
        staticAddButton0.SetActive(StreamList.Count == 0);
        movingAddButton.SetActive((StreamList.Count > 0 && StreamList.Count < 6));
        staticAddButton.SetActive((StreamList.Count >= 6));
    }
    /// <summary>
    /// Creates new Cells from saved streams in the viewport
    /// </summary>
    public void CreateList()
    {
        foreach (var cell in StreamList)
        {
            Destroy(cell.gameObject);
        }
        StreamList.Clear();
        // StreamsPath and StreamsNames are read in parallel, so StreamsNames must be at least as
        // long as StreamsPath.
        for (var i = 0; i < radio.StreamsPath.Length; i++)
        {
            var newcell = Instantiate(StreamCell);
            newcell.transform.SetParent(ViewportContent.transform, false);
            newcell.transform.localScale = new Vector3(1, 1, 1);
            newcell.SetStart(radio.StreamsPath[i], radio.StreamsNames[i]);
            StreamList.Add(newcell);
        }
    }

    /// <summary>
    /// Refresh positon of elements
    /// </summary>
    public void RefreshList(GameObject toIgnore = null)
    {
        // During a drag the separator is also a child of the content, so OnDrag sets its sibling
        // index after this loop and pushes later cells down.
        for (int i = 0; i < StreamList.Count; ++i)
        {
            StreamList[i].transform.SetSiblingIndex(i);
        }
    }
    /// <summary>
    /// Updates saved playlist
    /// </summary>
    public void Save()
    {
        // With no cells nothing is written, so the previously saved streams stay as they are.
        if (StreamList.Count == 0) return;
        StartCoroutine(SaveWithWaitingForPlugin());
    }

    IEnumerator SaveWithWaitingForPlugin()
    {
        bool turnOnAfterSaving = false;
        Radio radioScript = radio.gameObject.GetComponent<Radio>();
        if (radioScript.TurnedOn)
        {
            turnOnAfterSaving = true;
            radioScript.TurnOff();
        }

        // The stream arrays are replaced only after two end-of-frame waits following TurnOff.
        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        List<GUIOptionsInternetStreamCell> Workingist = new List<GUIOptionsInternetStreamCell>();
        var _i = 0;
        foreach (var Stream in StreamList)
        {
            if (!Stream.IsEmpty)
            {
                Workingist.Add(StreamList[_i]);
            }
            _i++;
        }

        radio.StreamsPath = new string[Workingist.Count];
        radio.StreamsNames = new string[Workingist.Count];

        for (var i = 0; i < Workingist.Count; i++)
        {
            // Blank values are stored as NONE: a URL that is null or only spaces, or the single
            // line break name of a new cell, both become NONE.
            radio.StreamsPath[i] = (Workingist[i].current.URL ?? String.Empty).Trim() != String.Empty ? Workingist[i].current.URL : "NONE";
            radio.StreamsNames[i] = Workingist[i].current.Name.Trim() != String.Empty ? Workingist[i].current.Name : "NONE";
        }
        radio.SaveStreamsToFile();

        if (turnOnAfterSaving)
        {
            radioScript.TurnOn();
        }
    }
    private void OnEnable()
    {
        radio = FindObjectOfType<RadioInternetMenager>();
        CheckingWebsites = false;
        CreateList();
        // Clears a separator, and a cell left under DragParent, if the menu was disabled in the
        // middle of a drag.
        if (tempSeparator != null)
        {
            Destroy(tempSeparator.gameObject);
        }
        if (DragParent.childCount > 0)
            Destroy(DragParent.GetChild(0).gameObject);

    }
    [Obsolete]
    public void CellPositionChanged(GUIOptionsInternetStreamCell sender)
    {
        // Reinserts the sender at the index it already had, then refreshes and clears the drag
        // flag.
        var index = 0;
        for (; index < StreamList.Count; index++)
        {
            if (StreamList[index] == sender)
                break;
        }
        StreamList.Remove(sender);
        if (StreamList.Count <= index)
        {
            StreamList.Add(sender);
        }
        else
        {
            StreamList.Insert(index, sender);

        }

        RefreshList();
        CellIsDraging = false;
    }
    [Obsolete]
    public void ShowSuggestPosition(GUIOptionsInternetStreamCell sender, Vector2 position)
    {
        var index = 0;
        for (; index < StreamList.Count; index++)
        {
            if (StreamList[index].transform.position.y < position.y)
                break;
        }
        StreamList.Remove(sender);
        if (StreamList.Count <= index)
        {
            StreamList.Add(sender);
        }
        else
        {
            try
            {
                StreamList.Insert(index, sender);
            }
            catch
            {
            }
        }
        RefreshList();
        CellIsDraging = true;
        LastDraged = sender;
    }
    bool CellIsDraging;
    GUIOptionsInternetStreamCell LastDraged;

    [Obsolete]
    public void OnBeginCellDrag(GUIOptionsInternetStreamCell sender, Vector3 position)
    {
        ShowSuggestPosition(sender, position);
    }
    public Transform DragParent;
    public Vector2 dragOffset;
    GUIOptionsInternetStreamCell draggedCell;
    public void DragStart(GUIOptionsInternetStreamCell sender, Vector3 position)
    {
        // The separator is created in the cell's own parent so that its sibling index lines up
        // with the list cells.
        tempSeparator = Instantiate(CellSeparator, sender.transform.parent);
        draggedCell = sender;
        StartCoroutine(correctDragPosition());
        // Selectables are disabled in every cell, including the dragged one, before it leaves
        // StreamList; DragEnd re-enables them after reinserting it.
        foreach (var cell in StreamList)
        {
            var buttons = cell.GetComponentsInChildren<Selectable>();
            foreach (var btn in buttons)
                btn.interactable = false;
        }
        StreamList.Remove(draggedCell);
    }

    IEnumerator correctDragPosition()
    {
        // The cell is first moved to the pointer with no parent. After the frame it goes under
        // DragParent and is moved again, so it follows the pointer plus dragOffset.
        draggedCell.transform.SetParent(null);
        draggedCell.transform.position = Input.mousePosition + new Vector3(dragOffset.x, dragOffset.y);
        yield return new WaitForEndOfFrame();
        draggedCell.transform.SetParent(DragParent);
        draggedCell.transform.position = Input.mousePosition + new Vector3(dragOffset.x, dragOffset.y);
    }

    GameObject tempSeparator;
    int separatorIndex;
    public void OnDrag(GUIOptionsInternetStreamCell sender, Vector2 position)
    {
        draggedCell.transform.position = position + dragOffset;
        var index = 0;
        for (; index < StreamList.Count; index++)
        {
            // The slot is the first cell lying below the offset pointer. Example: cells at y 300,
            // 200 and 100 with pointer plus offset at 150 give index 2, between the second and
            // third cell.
            if (StreamList[index].transform.position.y < position.y + dragOffset.y)
                break;
        }
        RefreshList();
        tempSeparator.transform.SetSiblingIndex(index);
        separatorIndex = index;
    }

    public void DragEnd(GUIOptionsInternetStreamCell sender, Vector3 position)
    {
        // separatorIndex comes from the last OnDrag. If there was no OnDrag since the drag began,
        // it keeps its earlier value, which is 0 at first.
        if (StreamList.Count <= separatorIndex)
        {
            StreamList.Add(draggedCell);
        }
        else
        {
            StreamList.Insert(separatorIndex, draggedCell);
        }
        // Moving the cell back under the separator's parent returns it to the content, where
        // RefreshList then places it at its list index.
        draggedCell.transform.SetParent(tempSeparator.transform.parent);

        foreach (var cell in StreamList)
        {
            var buttons = cell.GetComponentsInChildren<Selectable>();
            foreach (var btn in buttons)
                btn.interactable = true;
        }
        RefreshList();
        Destroy(tempSeparator.gameObject);
    }

    public void AddStream()
    {
        // A new cell starts blank and is saved as NONE for both URL and name unless edited.
        var newcell = Instantiate(StreamCell);
        newcell.transform.SetParent(ViewportContent.transform, false);
        newcell.transform.localScale = new Vector3(1, 1, 1);
        StreamList.Add(newcell);
    }

    [Obsolete]
    public void MouseExit()
    {
        // Leaving the field during an old-style drag commits the last dragged cell to its current
        // slot.
        MouseInField = false;
        if (CellIsDraging)
        {
            CellPositionChanged(LastDraged);
        }
        CellIsDraging = false;
    }

    public bool MouseInField;

    [Obsolete]
    public void MouseEnter()
    {
        MouseInField = true;
    }
}
