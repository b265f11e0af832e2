/*
 * Tabbed finance window. Show always opens tab 0, and ShowTabContent activates the panel and tab
 * sprite at the chosen index while deselecting the rest. Me returns the instance set in Awake, or
 * else the first one found by Resources.FindObjectsOfTypeAll.
 */
using System.Linq;
using UnityEngine;

public class ScreenGUIFinance : ScreenGUIWindowBase
{
    [SerializeField] private SelectedDeselectedSpriteSwitcher[] tabs;
    [SerializeField] private GameObject[] panels;

    public static Color activeTextColor   = Color.white;
    public static Color inactiveTextColor = new Color(0.235f, 0.270f, 0.224f);

    private static ScreenGUIFinance me;
    public static ScreenGUIFinance Me
    {
        get
        {
            if (me == null)
            {
                // FindObjectsOfTypeAll also finds inactive objects, so Me can resolve before Awake
                // has run.
                me = Resources.FindObjectsOfTypeAll<ScreenGUIFinance>().FirstOrDefault();
            }
            return me;
        }
    }

    void Awake()
    {
        me = this;
    }

    public override void Show()
    {
        base.Show();
        ShowTabContent(0);
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void ShowTabContent(int v)
    {
        // The loop runs over tabs.Length and indexes panels with the same i, so panels needs at
        // least as many entries as tabs.
        for(int i=0; i<tabs.Length; ++i)
        {
            panels[i].SetActive(i == v);
            tabs[i].SetSelected(i == v);
        }
    }
}
