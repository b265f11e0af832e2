/*
 * Blocks the checkout when lockOn is set and allows it otherwise.
 */
using UnityEngine;

public class CSTSCheckoutLock : MonoBehaviour, ICookSchoolTaskSetupElement
{
    [SerializeField] private bool lockOn;
    
    /// <summary>
    /// Static cache, found on the first Apply and then shared by all instances.
    /// </summary>
    private static CheckoutSpawnPoint target;
    
    public void Apply()
    {
        if (target == null)
        {
            target = FindObjectOfType<CheckoutSpawnPoint>();
        }
        
        target.CanUseCheckout = !lockOn;
    }
}
