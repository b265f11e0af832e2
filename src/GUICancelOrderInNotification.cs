/*
 * Puts the given recipe's sprite in the image; Show is virtual, so derived classes may override
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUICancelOrderInNotification : MonoBehaviour
{
    [SerializeField]
    protected Image image;
    [SerializeField]
    protected Image background;

    public virtual void Show(Recipe r)
    {
        image.sprite = r.image;        
    }    
}
