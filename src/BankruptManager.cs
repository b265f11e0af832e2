/*
 * Ends the game in bankruptcy when no plate can be taken: plays the bankrupt animation, unlocks
 * the achievement and locks kitchen input.
 */
using TelteVel;
using LanleTix;

public class BankruptManager : Singleton<BankruptManager>
{
    public void CheckConditionsAndExecute()
    {
        if(!PlateCounter.Me.IsPossibleToTakePlate())
            ExecuteBankrupt();
    }

    private void ExecuteBankrupt()
    {
        BankruptAnimation.Me.Appear();
        GamingPlatformManager.Achievements.UnlockAchievement("BUNKRUPT");
        KitchenInput.Me.IsLocked = true;
    }
}
