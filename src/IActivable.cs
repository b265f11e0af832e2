/// <summary>
/// A tool that a work stand switches on when the tool is registered on it and off when it leaves.
/// </summary>
public interface IActivable
{
    void Activate(WorkStand activator);

    void Deactivate(WorkStand deactivator);
}
