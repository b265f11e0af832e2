/*
 * A clickable whose hover handler does nothing, so hovering gives no reaction.
 */
using UnityEngine;

public class EmptyClickable : Clickable
{
    public override void OnHover(
        bool over, 
        bool beforeClick, 
        bool lookForRange = true)
    {

    }

}
