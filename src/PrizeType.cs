/// <summary>
/// Contest prize. The value is the zero-based place (PlayerStats passes the place, the end-game
/// screen shows value + 1); None is no prize.
/// </summary>
public enum PrizeType
{
    Gold = 0,
    Silver = 1,
    Bronze = 2,
    None = 3
}
