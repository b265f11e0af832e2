/// <summary>
/// The kitchen phone. Holding it puts the player in repair mode, where aiming at a broken stand
/// offers to call a repair company; putting it down or throwing it ends repair mode.
/// </summary>
public class Phone : DummyMovable
{
    public override void RegisterToSpawnPoint(SpawnPoint spawnPoint)
    {
        base.RegisterToSpawnPoint(spawnPoint);
        SetRepairMode(spawnPoint is PlayerHandSpawnPoint);
    }

    public override void UnRegisterFromSpawnPoint()
    {
        base.UnRegisterFromSpawnPoint();
        SetRepairMode(false);
    }

    public override void OnThrow()
    {
        base.OnThrow();
        SetRepairMode(false);
    }

    private static void SetRepairMode(bool active)
    {
        if (RepairMode.Me != null && RepairMode.Me.IsActive != active)
        {
            RepairMode.Me.IsActive = active;
        }
    }
}
