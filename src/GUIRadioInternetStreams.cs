/*
 * A list window for internet radio streams that works with a RadioInternetMenager. Opening the
 * window runs the base behaviour and then CreateList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIRadioInternetStreams : GUIBasicListWindow {
    public InputField StreamLink;
    public InputField StreamName;
    public GameObject StreamCell;
    public List<GameObject> StreamList;
    public RadioInternetMenager radio;
    public GameObject FieldForCells;

    void Start () {
		
	}

    public void CreateList()
    {
        // Every object currently in StreamList is destroyed before the list is built again.
        foreach (GameObject stream in StreamList)
        {
            Destroy(stream);
        }
        for (int i = 0; i < radio.StreamsPath.Length; i++)
        {
        }
        
    }
    public void Save()
    {
        // Both arrays are replaced with new ones sized to StreamList.Count.
        radio.StreamsPath = new string[StreamList.Count];
        radio.StreamsNames = new string[StreamList.Count];
        foreach (GameObject stream in StreamList)
        {
           

        }
    }




    public override void OpenWindow()
    {
        base.OpenWindow();
        CreateList();
    }
}
