/*
 * Small UI components that restyle widgets from state polled every frame, or once at start. They
 * tint a text by whether a Selectable is interactable or by whether this object is the current
 * selection. They also show only every nth background image of a dropdown's items and swap a
 * dropdown's sprite for expanded, hovered or normal. Each component works on its own. The two that
 * read the selection need GUIKitchen.Me.eventSystem whenever they update.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;



public class GUIChangeTextColorIfThisObjectIsInteractable : MonoBehaviour 
{
    public Text targetText;
    public Color activeColor;
    public Color disabledColor;
    Selectable selectable;
    private void Update()
    {
        // The Selectable is looked up lazily and retried every frame until found; while none
        // exists the text color is left untouched.
        if (selectable == null)
        {
            selectable = GetComponent<Selectable>();
        }

        if (selectable != null)
        {
            targetText.color = selectable.interactable ? activeColor : disabledColor;
        }
    }    

}

public class GUIChangeTextColorIfThisObjectIsSelected : MonoBehaviour {

    public GUISettingsStylesheet stylesheet;
    public Text textToChange;
    void Start()
    {
        
    }
   
    // Update is called once per frame
    void Update()
    {
        // Compares against this exact GameObject, so selecting a child does not count as selected.
        bool isSelected = GUIKitchen.Me.eventSystem.currentSelectedGameObject == this.gameObject;
        textToChange.color = isSelected ? stylesheet.highlightedColor : stylesheet.normalTextColor ;
    }
}

public class GUIDropdownEnableEveryNthItem : MonoBehaviour {

    public string imageName = "Background";
    public int n = 2;
	void Start () {
        // Only Images whose GameObject name equals imageName are kept, in GetComponentsInChildren
        // order; this runs once in Start, so items created later are not affected.
        var images = GetComponentsInChildren<Image>().Where(x => x.name == imageName).ToArray();
        for (int i = 0; i < images.Length; i++)
        {
            // With n = 2, images at indices 0, 2 and 4 are enabled and 1 and 3 are disabled; n
            // must be nonzero for the modulo.
            images[i].enabled = i % n == 0;
            
        }
        
	}
	
	
}

[RequireComponent(typeof(Dropdown))]
public class GUIDropdownSpriteSwitcher : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    [HideInInspector]
    public Dropdown dropdown;
    public Image targetGraphic;
    public Sprite normal;
    public Sprite hovered;
    public Sprite expanded;

    private bool dropdownHovered;

    private void Awake()
    {
        if(dropdown == null)
        {
            dropdown = GetComponent<Dropdown>();
        }
        // Falls back to the dropdown's own target graphic only when it is an Image.
        if(dropdown!= null && targetGraphic == null)
        {
            targetGraphic = dropdown.targetGraphic as Image;
        }
        if(dropdown == null || targetGraphic == null)
        {
            // Removes just this component, not the GameObject, when either reference is missing,
            // so Update never runs on missing references.
            Destroy(this);
        }
    }

    

    public bool DropdownExpanded
    {
        get
        {
            // Treats the dropdown as expanded when its transform has more than three children.
            return dropdown.transform.childCount > 3;
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        dropdownHovered = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        dropdownHovered = false;
    }

    // Update is called once per frame
    void Update () {
        // Expanded takes priority over hovered or selected, which take priority over normal.
        if (DropdownExpanded)
        {
            targetGraphic.sprite = expanded;
        }
        else if(dropdownHovered || GUIKitchen.Me.eventSystem.currentSelectedGameObject == dropdown.gameObject)
        {
            targetGraphic.sprite = hovered;
        }
        else
        {
            targetGraphic.sprite = normal;
        }

    }
}
