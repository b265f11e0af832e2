/// <summary>
/// Product storage that registers itself as the static Me instance on Awake.
/// </summary>
public class Granary : ProductsStorageBase
{
    public static Granary Me { get; private set; }

    private void Awake()
    {
        Me = this;
    }
}
