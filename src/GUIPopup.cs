/*
 * Drives an accept/cancel popup. Each Show overload first activates the object and, the first time
 * only, hooks the buttons to AcceptAction and CancelAction. Those two methods invoke whatever
 * callbacks the latest Show stored. The first public overload only switches buttons and appends
 * Hide to the callbacks. The second sets all texts and stores the callbacks as given.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIPopup : MonoBehaviour {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private Text txtTitle;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private Text txtDescription;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private Text txtAccept;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private Text txtCancel;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private Button btnAccept;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private Button btnCancel;

    private System.Action onAccept;
    private System.Action onCancel;

    /// <summary>
    /// Guards Init, so repeated Show calls do not add the same listener again and fire callbacks
    /// more than once.
    /// </summary>
    private bool initialized = false;

    private void Show() {
        gameObject.SetActive(true);
        Init();
    }

    /// <summary>
    /// When canAccept or canCancel is false, the button is made non-interactable and the callback
    /// from an earlier Show stays stored.
    /// </summary>
    public void Show(System.Action onAccept = null, System.Action onCancel = null, bool canAccept = true, bool canCancel = true) {
        Show();

        if(canAccept) {
            btnAccept.interactable = true;
            SetAcceptAction(onAccept);
        } else {
            btnAccept.interactable = false;
        }

        if(canCancel) {
            btnCancel.interactable = true;
            SetCancelAction(onCancel);
        } else {
            btnCancel.interactable = false;
        }

    }

    public void Show(string title, string description, string acceptInfo, string cancelInfo, System.Action onAccept, System.Action onCancel) {
        Show();

        // Callbacks are stored without Hide appended, so with this overload the popup stays open
        // unless the callback hides it.
        this.onAccept = onAccept;
        this.onCancel = onCancel;

        txtTitle.text = title;
        txtDescription.text = description;

        txtAccept.text = acceptInfo;
        txtCancel.text = cancelInfo;
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    private void Init() {
        if (initialized) return;

        initialized = true;
        
        btnAccept.onClick.AddListener(AcceptAction);
        btnCancel.onClick.AddListener(CancelAction);
    }

    void SetAcceptAction(System.Action action) {
        onAccept = action;
        // Hide is added after the action, so a click runs the caller's callback first and then
        // closes the popup; with a null action only Hide runs.
        onAccept += Hide;
    }

    void SetCancelAction(System.Action action) {
        onCancel = action;
        onCancel += Hide;
    }

    void AcceptAction() {
        if (onAccept != null)
            onAccept();
    }

    void CancelAction() {
        if (onCancel != null)
            onCancel();
    }
}
