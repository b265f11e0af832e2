using UnityEngine;

public class ErrorWindow : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Hides the popup without destroying it, so it can be shown again by reactivating it.
    /// </summary>
    public void ClickOk()
    {
        gameObject.SetActive(false);
    }
}
