/*
 * Sets FirstPlayTutorial.BlockShop to shopLockOn, which blocks or allows the shop.
 */
using UnityEngine;

public class CSTSLockShopFDT : MonoBehaviour, ICookSchoolTaskSetupElement
{
    [SerializeField] private bool shopLockOn;

    public void Apply()
    {
        FirstPlayTutorial.BlockShop = shopLockOn;
    }
}
