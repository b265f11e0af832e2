/*
 * A perk that carries only a configurable MinStars value, 7 by default.
 */
using UnityEngine;

public class Contacts : BasicPerk
{
    public int MinStars = 7;
}
