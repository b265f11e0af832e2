/// <summary>
/// Kinds of in-game notifications.
/// </summary>
public enum NotificationType
{
    NewOrder,
    NearEndOrder,
    OvertimeOrder,
    CancelledOrder,
    NewFamilyOrder,
    NearEndFamilyOrder,
    OvertimeFamilyOrder,
    CancelledFamilyOrder,
    NewReview,
    NewFameLevel,
    Malfunction
}
