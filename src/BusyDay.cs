/*
 * A perk that carries only a configurable QuestCount, 2 by default.
 */
using UnityEngine;

public class BusyDay : BasicPerk
{
    public int QuestCount = 2;
}
