/// <summary>
/// A template that makes working copies of itself and places a new copy at a spawn point.
/// </summary>
public interface IInstantiable<T>
{
    T GetInstance();

    void OnCreate(SpawnPoint where);
}
