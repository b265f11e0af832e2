/// <summary>
/// Cradle of the kitchen phone. Clicking it while the phone is elsewhere and the hands are empty
/// brings the phone back.
/// </summary>
public class PhoneBase : SpawnPoint
{
    public override void OnLeftClick()
    {
        if (spawn == null && Player.Me.ActiveMovable == null)
        {
            MovePhoneToBaseInstantly();
            return;
        }
        base.OnLeftClick();
    }

    /// <summary>
    /// Puts the phone back on the cradle at once, taking it out of the player's hand or from
    /// wherever it lies.
    /// </summary>
    public void MovePhoneToBaseInstantly()
    {
        Phone phone = spawn as Phone;
        if (phone != null)
        {
            return;
        }

        phone = FindObjectOfType<Phone>();
        if (phone == null)
        {
            return;
        }

        if (phone.OwnerSpawnPoint != null)
        {
            phone.OwnerSpawnPoint.UnregisterMovable(phone);
        }

        phone.transform.position = WhereTo.position;
        phone.transform.rotation = WhereTo.rotation;
        RegisterMovable(phone, false, false);
    }
}
