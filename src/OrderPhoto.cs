/*
 * A page that carries an id and whose drop start and end hooks do nothing.
 */
using UnityEngine;
using LanleTix;

public class OrderPhoto : Page
{
    public int id;

    public OrderPhoto()
    { }

    public override void OnDropStart() { }


    public override void OnDropEnd() { }


}
