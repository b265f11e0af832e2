/*
 * Serialized rule data for the context system, kept as a ScriptableObject asset. Each
 * ContextRelations rule ties a tool type to per-object and per-group ContextObjects entries. Each
 * entry holds enter, main and exit lists of ContextStrategies, and each strategy carries
 * parameters, completion state and tutorial hints. The methods only add, remove, duplicate and
 * reorder list entries, mostly by index, for editing.
 */
using LanleTix;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ContextRelationsData", menuName = "ContextRelationsData")]
public class ContextRelationsData : ScriptableObject
{
    public List<ContextRelations> ContextRules;

    public void AddElement(ContextRelations context = null)
    {
        // A null argument adds a blank rule instead, which also happens when Duplicate gets null
        // back from CopyObject.
        if (context == null)
            ContextRules.Add(new ContextRelations());
        else
            ContextRules.Add(context);
    }

    public void RemoveAll()
    {
        ContextRules.Clear();
    }

    public void RemoveElement(int index)
    {
        ContextRules.RemoveAt(index);
    }

    public void Duplicate(int index)
    {
        // The copy goes to the end of the list, not next to its source.
        var contextRelation = ContextRules[index];
        var duplicate = contextRelation.CopyObject();
        AddElement(duplicate);
    }
}

[System.Serializable]
public class ContextRelations
{
    public ContextObjectsTypes Tool;
    public List<ContextObjects> Objects;
    /// <summary>
    /// Group entries reuse ContextObjects, so they carry a ContextObject type as well as a
    /// ContextGroup.
    /// </summary>
    public List<ContextObjects> Groups;

    public ContextRelations()
    {
        Initialize();
    }

    /// <summary>
    /// New rules start with a Blank tool and empty, non-null lists, so the add methods need no null
    /// checks.
    /// </summary>
    void Initialize()
    {
        Tool = ContextObjectsTypes.Blank;
        Objects = new List<ContextObjects>();
        Groups = new List<ContextObjects>();
    }

    public void AddContextObject()
    {
        Objects.Add(new ContextObjects());
    }

    public void RemoveContextObject(int index)
    {
        Objects.RemoveAt(index);
    }

    public void AddContextGroup()
    {
        Groups.Add(new ContextObjects());
    }

    public void RemoveContextGroup(int index)
    {
        Groups.RemoveAt(index);
    }
}

[System.Serializable]
public class ContextObjects
{
    public ContextObjectsTypes ContextObject;
    public ContextObjectsGroups ContextGroup;
    public List<ContextStrategies> EnterStrategies;
    public List<ContextStrategies> Strategies;
    public List<ContextStrategies> ExitStrategies;
    //Editor
    public bool IsFoldout;

    public ContextObjects()
    {
        // ContextGroup is left at its enum's zero value.
        ContextObject = ContextObjectsTypes.Blank;
        EnterStrategies = new List<ContextStrategies>();
        Strategies = new List<ContextStrategies>();
        ExitStrategies = new List<ContextStrategies>();
        IsFoldout = false;
    }

    /// <summary>
    /// The list is passed in, so one helper serves EnterStrategies, Strategies and ExitStrategies
    /// alike.
    /// </summary>
    public void AddStrategy(List<ContextStrategies> list)
    {
        list.Add(new ContextStrategies());
    }

    public void RemoveStrategy(List<ContextStrategies> list, int index)
    {
        list.RemoveAt(index);
    }

    /// <summary>
    /// Swaps with the previous entry, and index 0 is a no-op. With [A,B,C], index 2 gives [A,C,B].
    /// </summary>
    public void MoveStrategyUp(List<ContextStrategies> list, int index)
    {
        if (index > 0)
        {
            var temp = list[index];
            list[index] = list[index - 1];
            list[index - 1] = temp;
        }
    }

    public void MoveStrategyDown(List<ContextStrategies> list, int index)
    {
        // Swaps with the next entry, and the last index is a no-op.
        if (index < list.Count - 1)
        {
            var temp = list[index];
            list[index] = list[index + 1];
            list[index + 1] = temp;
        }
    }
}

[System.Serializable]
public class ContextStrategies
{
    public string Name;
    public int Index;
    public bool ExecuteInstant;
    public bool DestroyAfterAll;
    public bool IsComplete;
    public int Input;
    public int
        ExitInput; //Input brany ponieważ przy wyjściu z obiektu musi przejść najpierw input wyjściowy a następnie ten wchodzący w kolejnym obiekcie
    /// <summary>
    /// Unity serialization does not write a delegate field, so this must be assigned at runtime.
    /// </summary>
    public Action OnComplete;
    public float[] PropertiesValues;
    public string[] PropertiesNames;
    public List<ContextTutorial> Tutorials;

    public ContextStrategies()
    {
        Initialize();
    }

    void Initialize()
    {
        Name = "EmptyStrategy";
        Index = 0;
        ExecuteInstant = true;
        DestroyAfterAll = false;
        IsComplete = false;
        Input = 0;
        ExitInput = 0;
        // Empty arrays rather than null, so callers can read Length straight away.
        PropertiesValues = new float[0];
        PropertiesNames = new string[0];
        Tutorials = new List<ContextTutorial>();
    }

    public void Complete()
    {
        // The callback runs before IsComplete is set, so handlers still see false.
        OnComplete?.Invoke();
        IsComplete = true;
    }

    public void AddTutorial(int type, string value)
    {
        Tutorials.Add(new ContextTutorial(type, value));
    }

    public void RemoveTutorial(int index)
    {
        Tutorials.RemoveAt(index);
    }
}

[System.Serializable]
public class ContextTutorial
{
    /// <summary>
    /// Which hint label shows TutorialValue: the int of a Tutorials value, stored as a plain int.
    /// </summary>
    public int TutorialType;
    public string TutorialValue;

    /// <summary>
    /// Members take values from zero in declaration order, so inserting or reordering them changes
    /// what a stored TutorialType means.
    /// </summary>
    public enum Tutorials
    {
        Primary,
        Secondary,
        Shift,
        ScrollWheel,
        Alternative,
        OneNine,
        ScrollWheelPress,
        One,
        Two,
        Three,
        KeyW,
        KeyS,
        KeyA,
        KeyD,
        KeyQ,
        KeyE,
        Taste,
        HAxis,
        PickRange,
        PickType,
        BlenderContextUp,
        BlenderContextDown,
        VAxis,
        Left,
        Right
    }

    public ContextTutorial(int tutorialType, string tutorialValue)
    {
        TutorialType = tutorialType;
        TutorialValue = tutorialValue;
    }
}
