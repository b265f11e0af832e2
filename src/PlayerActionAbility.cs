/// <summary>
/// Player actions that a cook school lesson can lock and unlock.
/// </summary>
public enum PlayerActionAbility
{
    Walk,
    RotateCamera,
    Clicking,
    PickUpProductParts,
    PickUpContainers,
    PickUpTools,
    Throw,
    BuyProducts,
    BuyContainers,
    RightClickShop,
    RightClickNotebook,
    ShopPadSwitchTabs
}
