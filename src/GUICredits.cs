/*
 * Shows scrolling credits built from a text asset. Show rebuilds the content and starts
 * CreditsRoutine. The routine scrolls the credits up past the top of the screen, then scrolls each
 * license panel in turn, and finally calls Hide. Holding Cancel or right click hides the credits
 * early. Hide stops the routine, deactivates the object and invokes the callback given to Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUICredits : MonoBehaviour
{
    [SerializeField]
    private RectTransform display;
    [SerializeField]
    private TextAsset data;
    [SerializeField]
    private Transform bottomOfText;
    [SerializeField]
    private List<RectTransform> licenses;

    /// <summary>
    /// The callback stays set after it runs, so every later Hide invokes it again until Show
    /// replaces it.
    /// </summary>
    private System.Action OnHide;

    public GameObject separator;
    public GameObject bigSeparator;
    public Text header;
    public TMPro.TextMeshProUGUI centeredText;
    public GUICreditsRow row;

    public Transform grid;

    private List<GameObject> generatedCredits = new List<GameObject>();    

    public float speed = 80f;

    private Coroutine showRoutine;

    public void Show(System.Action onHide = null)
    {
        PrepareCredits();

        gameObject.SetActive(true);

        OnHide = onHide;

        showRoutine = StartCoroutine(CreditsRoutine());
    }

    void Update()
    {
        // GetButton reacts while the button is held, not only on the frame it is pressed.
        if(JoyfulInput.GetButton("Cancel", InputLibraryType.BOTH) || JoyfulInput.GetButton("RightClick", InputLibraryType.BOTH))
        {
            Hide();
        }
    }

    public void Hide()
    {
        // The routine is stopped before deactivation so it cannot keep moving panels.
        if (showRoutine != null)
        {
            StopCoroutine(showRoutine);
            showRoutine = null;
        }

        gameObject.SetActive(false);

        if (OnHide != null)
        {
            OnHide.Invoke();
        }
    }

    void PrepareCredits()
    {
        // Rows from an earlier Show are destroyed. License panels are hidden until the routine
        // reveals them.
        foreach (GameObject obj in generatedCredits)
        {
            Destroy(obj);
        }
        generatedCredits.Clear();

        foreach (RectTransform rt in licenses)
        {
            rt.gameObject.SetActive(false);
        }

        FormatCredits(data);
    }

    /// <summary>
    /// Each line is checked for tags in this order: header, separator, bigseparator, center. The
    /// first match wins. "[bigseparator]" does not contain the text "[separator]", so the two tags
    /// never collide. Any other line becomes a row only if it has exactly one "|"; blank lines and
    /// lines with more pipes are skipped.
    /// </summary>
    void FormatCredits(TextAsset data)
    {
        string txt = string.Empty;

        if (data != null)
            txt = data.text;

        string[] lines = txt.Split('\n');

        foreach(string l in lines)
        {
            if(l.Contains("[header]"))
            {
                // Every header is preceded by a big separator.
                generatedCredits.Add(Instantiate(bigSeparator, grid));

                string restOfLine = l.Replace("[header]", string.Empty).Trim();

                Text h = Instantiate(header, grid);
                generatedCredits.Add(h.gameObject);

                (h as AutoLocalizedText).StringID = restOfLine;
                (h as AutoLocalizedText).Reload(string.Empty);
            }
            else if (l.Contains("[separator]"))
            {
                generatedCredits.Add(Instantiate(separator, grid));
            }
            else if(l.Contains("[bigseparator]"))
            {
                generatedCredits.Add(Instantiate(bigSeparator, grid));
            }
            else if(l.Contains("[center]"))
            {
                string restOfLine = PresentationUtils.FixNewLineSigns(l.Replace("[center]", string.Empty));
                TMPro.TextMeshProUGUI t = Instantiate(centeredText, grid);
                generatedCredits.Add(t.gameObject);
                t.text = restOfLine;
            }
            else
            {
                string[] split = l.Split('|');
                if(split.Length == 2)
                {
                    GUICreditsRow obj = Instantiate(row, grid);
                    generatedCredits.Add(obj.gameObject);
                    // The left cell is trimmed and used as a localization key. The right cell is
                    // shown as literal text after newline fixing.
                    obj.SetContent(split[0].Trim(), PresentationUtils.FixNewLineSigns(split[1]));
                }                
            }            
        }
    }

    IEnumerator CreditsRoutine()
    {
        display.gameObject.SetActive(true);
        // Positions are compared with Screen.height, so they are treated as screen pixels. The
        // display starts at y = -10, just below the bottom edge.
        display.transform.position = new Vector3(display.transform.position.x, -10);
        
        // The display scrolls until the bottomOfText marker passes the top of the screen, at speed
        // pixels per second.
        while(bottomOfText.position.y < Screen.height)
        {
            display.transform.position += new Vector3(0, Time.deltaTime * speed);
            yield return null;
        }
        // Whole credit list has been shown

        display.gameObject.SetActive(false);

        foreach(RectTransform license in licenses)
        {
            license.gameObject.SetActive(true);
            license.transform.position = new Vector3(display.transform.position.x, -10);
            
            // Each license keeps scrolling until its y minus its height reaches the screen height.
            while(license.transform.position.y - license.sizeDelta.y < Screen.height)
            {
                license.transform.position += new Vector3(0, Time.deltaTime * speed);
                yield return null;
            }

            license.gameObject.SetActive(false);
        }

        // The field is cleared before Hide so that Hide does not try to stop the routine that is
        // calling it.
        showRoutine = null;
        Hide();
    }
}
