/// <summary>
/// Layer numbers compared against GameObject.layer.
/// </summary>
public enum LayerNames : uint
{
    DEFAULT = 0
}
