/*
 * Drawer is a clickable switch that slides its rigidbody along world Z and back. Clicks can be
 * allowed only when the linked doors are open or all broken. A tween in progress blocks further
 * clicks. Opening marks the drawer open at once and enables a collider that blocks the player;
 * closing marks it shut only when the slide ends.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Drawer : Switch
{
    [SerializeField]
    List<Door> _doors;

    [SerializeField]
    bool _checkDoors;

    [SerializeField]
    string _openSound;

    [SerializeField]
    string _closeSound;

    [SerializeField]
    float _distance;

    [SerializeField]
    float _duration;
    
    [SerializeField]
    GameObject _playerBlockCollider;

    [HideInInspector]
    public Rigidbody Rigidbody;

    public bool IsDrawerOpen { get; set; }

    Tweener _currentTweener;


    public override void Awake()
    {
        base.Awake();
        Rigidbody = GetComponent<Rigidbody>();

        if (Rigidbody == null)
            Debug.LogErrorFormat("{0} should have attached Rigidbody component!", gameObject.name);

        if (_playerBlockCollider == null)
            Debug.LogErrorFormat("{0} should have attached player block collider!", gameObject.name);
    }


    public override void OnLeftClick()
    {
        base.OnLeftClick();

        // IsAnyDoorClose is false when no non-null doors remain, so an empty or fully destroyed
        // door list lets the click through.
        if ((_checkDoors && (!IsAnyDoorClose() || AllDoorDestroy())) || !_checkDoors)
            DoAction(!IsDrawerOpen);
    }

    bool IsAnyDoorClose()
    {
        if (_doors.Where(x => x != null).Count() == 0)
            return false;

        return _doors.Where(x => x != null).Any(x => !x.doorOpened);
    }
    /// <summary>
    /// All on an empty sequence is true, so a list of only nulls counts as all destroyed.
    /// </summary>
    bool AllDoorDestroy() => _doors.Where(x => x != null).All(x => x.GetComponent<DoorDestruction>().Broken);

    void DoAction(bool isOpen)
    {
        // The tweener is cleared only in OnComplete, so clicks during a slide are dropped.
        if (_currentTweener != null)
            return;

        if (isOpen)
            Open();

        else
            Close();
    }

    public void Open()
    {
        StartSound();
        IsDrawerOpen = true;
        MovePlayerWhenIsTooCloseIgnoringYAxis(PointToMovePlayer, DistanceToMove);
        _playerBlockCollider.SetActive(true);
        // Moves relative to the current position: with z = 2 and _distance = 0.4 the drawer slides
        // to 2.4, and Close subtracts it back to 2.
        _currentTweener = Rigidbody.DOMoveZ(Rigidbody.transform.position.z + _distance, _duration).OnComplete(() =>
            {
                _currentTweener = null;
            });

        KitchenInput.Me.ForceFeedbackImpulse(0, 0.3f);
    }

    public void Close()
    {
        StartSound();
        _playerBlockCollider.SetActive(false);
        _currentTweener = Rigidbody.DOMoveZ(Rigidbody.transform.position.z - _distance, _duration).OnComplete(() =>
        {
            IsDrawerOpen = false;
            _currentTweener = null;
        });
        KitchenInput.Me.ForceFeedbackImpulse(0, 0.3f);
    }

    /// <summary>
    /// The same sound plays for both opening and closing.
    /// </summary>
    void StartSound() => MasterAudio.PlaySound3DAtTransformAndForget("FridgeDrawer", transform, 1, null, 0f);
    public override SwitchSave SaveYourself() => new DrawerSave().Set(this);
}
