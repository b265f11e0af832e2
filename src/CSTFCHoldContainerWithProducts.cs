/*
 * Passes, completing its quest entry, when the player holds a container whose id is listed in
 * requiredContainer and that holds at least requiredProductCount product parts, counted through
 * nested movables. An empty requiredContainer never passes.
 */
using System.Linq;

public class CSTFCHoldContainerWithProducts : CS.Quests.CSQuestCondition
{
    public int[] requiredContainer = new int[0];
    public int[] productsThatWillPass = new int[0];
    public string[] textIds;
    public string[] targetIds;
    public int requiredProductCount = 1;

    public override void Apply()
    {
        base.Apply();
        createdQuests.Add(CS.Quests.QuestsPanel.Me.ReportStandardQuest(TargetStep, textIds, targetIds));
    }

    public override bool Check()
    {
        Container c = Player.Me.ActiveMovable as Container;
        if (c == null)
        {
            return false;
        }

        if (!requiredContainer.Contains(c.id))
        {
            return false;
        }

        var list = c.MovablesRecursive.Select(x => x as ProductPart).Where(x => x != null).ToList();
        // An empty productsThatWillPass accepts every product part; otherwise only listed ids
        // count, so the filter {3} over parts 3, 3 and 5 gives a count of 2.
        if (productsThatWillPass.Length > 0)
        {
            list = list.Where(x => productsThatWillPass.Contains(x.ID)).ToList();
        }

        if (list.Count >= requiredProductCount)
        {
            FinishQuests();
            return true;
        }

        return false;
    }
}
