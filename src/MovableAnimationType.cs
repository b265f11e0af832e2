/// <summary>
/// Animation groups of a movable; the value indexes MovableAnimationController.animations, so the
/// order must match that array.
/// </summary>
public enum MovableAnimationType
{
    IDLE,
    WALK,
    RUN,
    PICK,
    DROP,
    ACTION,
    SLEEP
}
