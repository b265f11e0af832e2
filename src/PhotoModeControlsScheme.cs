/// <summary>
/// Which control hints photo mode shows.
/// </summary>
public enum PhotoModeControlsScheme
{
    Common,
    GeneralPhotoMode,
    CheckoutPhotoMode
}
