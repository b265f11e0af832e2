/// <summary>
/// Felt temperature of a product, from coldest to hottest.
/// </summary>
public enum TemperatureRange
{
    Cold,
    Cool,
    Warm,
    Hot
}
