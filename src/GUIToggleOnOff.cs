/*
 * The 0 key toggles the main menu canvas, but only outside a game and while the load GUI is
 * hidden. If the canvas object is inactive, the key activates it and enables the canvas. Otherwise
 * it only flips the Canvas component, so the object stays active while rendering is switched off
 * or on.
 */
using UnityEngine;

public class GUIToggleOnOff : MonoBehaviour
{
    [SerializeField]
    private GameObject _loadGUI;
    private Canvas _mainGUI;

    // Use this for initialization
    void Start()
    {
        _mainGUI = MainMenu.Me.GetComponent<Canvas>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha0) && _mainGUI != null && !GameManager.DuringGame && !_loadGUI.activeSelf)
        {
            if (!_mainGUI.gameObject.activeSelf)
            {
                _mainGUI.gameObject.SetActive(!_mainGUI.gameObject.activeSelf);
                _mainGUI.enabled = _mainGUI.gameObject.activeSelf;
            }
            else
            {
                _mainGUI.enabled = !_mainGUI.enabled;
            }
        }
    }
}
