/*
 * Edit-mode tool that audits ContentSizeFitter components sharing a GameObject with a LayoutGroup
 * and manages GUIAutoUpdatableContentSizeFitter on them. Each trigger bool works as an inspector
 * button: Update, which also runs in edit mode, resets it and runs the matching Do_ method. That
 * method logs a count and the GetGameObjectPath of each match through print. The scans use
 * Resources.FindObjectsOfTypeAll, so inactive objects and loaded assets are included.
 */
using DarkTonic.MasterAudio;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIOptimisationHelper : MonoBehaviour
{
    public bool FindAllCSFWithLG;
    /// <summary>
    /// Not a trigger: chooses whether Do_FindCSFWithLG lists only fitters lacking an updater or
    /// every fitter with a layout group.
    /// </summary>
    public bool withoutAutoUpdaters;
    public bool FindAllWithoutAutoUpdater;
    public bool AddAutoUpdaterToAll;
    public bool CheckForDuplicateComponent;
    public bool RemoveDuplicates;
    // Update is called once per frame
    void Update()
    {
        if (FindAllCSFWithLG)
        {
            // Each flag is cleared before its action runs, so the action happens once per tick of
            // the box rather than every frame.
            FindAllCSFWithLG = false;
            Do_FindCSFWithLG();
        }

        if (FindAllWithoutAutoUpdater)
        {
            FindAllWithoutAutoUpdater = false;
            Do_FindAllWithoutAutoUpdater();
        }

        if (AddAutoUpdaterToAll)
        {
            AddAutoUpdaterToAll = false;
            Do_AddAutoUpdaterToAll();
        }

        if (CheckForDuplicateComponent)
        {
            CheckForDuplicateComponent = false;
            Do_CheckForDuplicateComponent();
        }

        if (RemoveDuplicates)
        {
            RemoveDuplicates = false;
            // Removal reuses the duplicate check with destroy set.
            Do_CheckForDuplicateComponent(true);
        }
    }

    private void Do_AddAutoUpdaterToAll()
    {
        var output = string.Empty;
        var csfWithoutAutoUpdater = Resources.FindObjectsOfTypeAll<ContentSizeFitter>()
            .Where(x => x.GetComponent<LayoutGroup>() != null && x.GetComponent<GUIAutoUpdatableContentSizeFitter>() == null)
            .ToArray();

        output += "Without auto updater: " + csfWithoutAutoUpdater.Length;
        foreach (var c in csfWithoutAutoUpdater)
        {
            output += "\n" + c.gameObject.GetGameObjectPath();
            // Adds one updater to each listed object; a second run finds nothing new because the
            // filter excludes objects that already have one.
            c.gameObject.AddComponent<GUIAutoUpdatableContentSizeFitter>();
        }

        print(output);
    }

    private void Do_FindAllWithoutAutoUpdater()
    {
        var output = string.Empty;
        var csfWithoutAutoUpdater = Resources.FindObjectsOfTypeAll<ContentSizeFitter>()
            .Where(x => x.GetComponent<LayoutGroup>() != null && x.GetComponent<GUIAutoUpdatableContentSizeFitter>() == null)
            .ToArray();

        output += "Without auto updater: " + csfWithoutAutoUpdater.Length;
        foreach (var c in csfWithoutAutoUpdater)
        {
            output += "\n" + c.gameObject.GetGameObjectPath();
        }

        print(output);
    }
    private void Do_FindCSFWithLG()
    {
        var output = string.Empty;
        var csfWithLG = Resources.FindObjectsOfTypeAll<ContentSizeFitter>();
        output += "Found content size fitters: " + csfWithLG.Length;
        var csfWithLayoutGroup = csfWithLG.Where(x => x.GetComponent<LayoutGroup>() != null).ToArray();
        output += "\nWith layout group: " + csfWithLayoutGroup.Length;
        var csfWithoutAutoUpdater = csfWithLayoutGroup
            .Where(x => x.GetComponent<GUIAutoUpdatableContentSizeFitter>() == null)
            .ToArray();
        output += "\nWithout auto updater: " + csfWithoutAutoUpdater.Length;
        foreach (var c in withoutAutoUpdaters ? csfWithoutAutoUpdater : csfWithLayoutGroup)
        {
            output += "\n" + c.gameObject.GetGameObjectPath();
        }

        print(output);
    }

    private void Do_CheckForDuplicateComponent(bool destroy = false)
    {
        var output = string.Empty;
        var csfWithLG = Resources.FindObjectsOfTypeAll<ContentSizeFitter>()
            .Where(x => x.GetComponent<LayoutGroup>() != null)
            .Where(x => x.GetComponents<GUIAutoUpdatableContentSizeFitter>().ToArray().Count() > 1)
            .ToArray();
        output += "With doubled auto updater: " + csfWithLG.Length;
        foreach (var c in csfWithLG)
        {
            output += "\n" + c.gameObject.GetGameObjectPath();
            if (destroy)
            {
                // Removes a single updater per object, the one GetComponent returns, so an object
                // with three keeps two until the next run.
                DestroyImmediate(c.gameObject.GetComponent<GUIAutoUpdatableContentSizeFitter>());
            }
        }

        print(output);
    }
}
