/*
 * Shows one knife icon per throw in a vertical column, destroying and rebuilding every icon on
 * each Set call.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnifeCounter : MonoBehaviour
{

    public GameObject KnifeIcon;
    public float startX = 104f;
    public float startY = 52f;
    public float stepY = 50f;

    private List<GameObject> ActualIcons = new List<GameObject>();

    public void Set(int throws)
    {
        foreach(GameObject go in ActualIcons)
        {
            Destroy(go);
        }
        ActualIcons.Clear();
        gameObject.SetActive(true); 

        for(int i=0;i < throws; i++)
        {
            GameObject actIcon = Instantiate(KnifeIcon, transform);
            // Icons stack upward from startY; with the defaults the third icon (i = 2) sits at y =
            // 52 + 2 * 50 = 152.
            actIcon.transform.position = new Vector3(startX, startY + i * stepY, 0);
            ActualIcons.Add(actIcon);
        }
    }
}
