/*
 * A BasicPerk type without members, distinguishable by type through SkillSystem.GetPerk.
 */
using UnityEngine;

public class Refund : BasicPerk
{
}
