/*
 * Fridge that gates input with a box collider: the blocker is switched on when every door is
 * closed and off when any door opens. Setup waits for the scene-load event, then plays a 3D sound
 * at the fridge, subscribes to door and repair events and starts a coroutine that checks each
 * fixed step for destroyed doors; once one is gone the blocker is switched off and checking stops.
 * FridgeSave stores whether the blocker was active and reapplies it to the first fridge found
 * after a load.
 */
using System.Collections;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;

[RequireComponent(typeof(Repairable))]
public class Refrigerator : ProductsStorageBase
{
    public BoxCollider _doorInputBlocker;
    [SerializeField] private string _soundName;
    [SerializeField] private float _volume;
    [SerializeField] private float _openDoorVolume;
    [SerializeField] private float _soundFadeTime;

    private Door[] _doors;
    private HingeDestructable _hingeDestructable;
    private Coroutine _checkingDoorBlocker;
    private PlaySoundResult _sound;
    private bool _shouldCheckBlocker;

    private void Start()
    {
        LanleTix.Singleton<GameManager>.Me.OnLoadSceneComplete += Initialize;
    }

    private void Initialize()
    {
        _hingeDestructable = GetComponent<HingeDestructable>();
        _hingeDestructable.OnStartRepair += OnStartRepair;

        _sound = MasterAudio.PlaySound3DAtTransform(_soundName, transform, _volume);

        InitializeDoors();

        // Stops a check left over from an earlier scene load so only one coroutine polls the
        // doors.
        if (_checkingDoorBlocker != null)
            StopCoroutine(_checkingDoorBlocker);
        _shouldCheckBlocker = true;
        _checkingDoorBlocker = StartCoroutine(CheckingDoorBlocker());
    }

    private void OnStartRepair()
    {
        InitializeDoors();
    }

    /// <summary>
    /// Re-reads the child doors, since a repair can change which Door components exist.
    /// </summary>
    private void InitializeDoors()
    {
        _doors = GetComponentsInChildren<Door>();
        foreach (var door in _doors)
        {
            door.OnDoorOpen += OnDoorOpen;
            door.OnDoorClose += OnDoorClose;
        }
    }

    private IEnumerator CheckingDoorBlocker()
    {
        // The loop runs only while _shouldCheckBlocker is true; Initialize sets it true.
        while (_shouldCheckBlocker)
        {
            yield return new WaitForFixedUpdate();
            // A destroyed Door compares equal to null under Unity's object comparison, so this
            // catches doors broken off the fridge.
            if (_doors.Any(value => value == null))
            {
                if (_doorInputBlocker != null)
                    _doorInputBlocker.gameObject.SetActive(false);

                if (_checkingDoorBlocker != null)
                {
                    StopCoroutine(_checkingDoorBlocker);
                    _checkingDoorBlocker = null;
                }
                _shouldCheckBlocker = false;
            }
        }
    }

    private void OnDoorClose()
    {
        // The blocker comes back only when no door is still open.
        bool shouldStartInputBlocker = _doors.All(value => value.doorOpened == false);

        if (shouldStartInputBlocker)
            _doorInputBlocker.gameObject.SetActive(true);
    }

    private void OnDoorOpen()
    {
        _doorInputBlocker.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        LanleTix.Singleton<GameManager>.Me.OnLoadSceneComplete -= Initialize;
    }
    public FridgeSave SaveYourself()
    {
        return new FridgeSave().Set(this);
    }

    public class FridgeSave : ISaveable
    {
        private bool doorsBlocked;

        public virtual FridgeSave Set(Refrigerator fridge)
        {
            doorsBlocked = fridge._doorInputBlocker.gameObject.activeSelf;
            return this;
        }

        /// <summary>
        /// Applies the saved state to the first Refrigerator found; with none in the scene nothing
        /// happens.
        /// </summary>
        public void AfterLoad()
        {
            Refrigerator fridge = FindObjectsOfType<Refrigerator>().FirstOrDefault();
            if (fridge != null)
                fridge._doorInputBlocker.gameObject.SetActive(doorsBlocked);
        }

        public void BeforeSave()
        {
        }

        /// <summary>
        /// Returns false with no data, so this save carries nothing in binary form.
        /// </summary>
        public bool BinaryData(out int id, out byte[] data)
        {
            id = int.MinValue;
            data = null;
            return false;
        }

        public void DeserializeBinary(System.Collections.Generic.Dictionary<int, byte[]> data)
        {
        }
    }
}
