/*
 * A clickable stack that hands out containers or products and takes back empty containers of its
 * own id. Put-back containers are counted in countOfPutoff, and later picks use up that count
 * before asking CreateContainer to spawn a new one. StackSave saves the count and writes it back
 * onto the matching stack on load. Each successful pick raises the static OnBuy event.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Stack : SpawnPoint
{
    public int idToCreate;
    /// <summary>
    /// Number of put-back containers that the next picks consume before new ones are spawned.
    /// </summary>
    public int countOfPutoff = 0;
    internal enum StackType { Product, Container, Tool }
    [SerializeField]
    internal StackType type;

    /// <summary>
    /// Static, so a single handler receives picks from every stack.
    /// </summary>
    public static event Action<Clickable> OnBuy;

    public override void OnLeftClick()
    {
        // Items are handed out only when the player's hands are empty; with something held, the
        // click can only return a container.
        if (Player.Me.ActiveMovable == null)
        {
            switch (type)
            {
                case StackType.Container:
                    if (Player.Me.HasAbilityForSchool(PlayerActionAbility.BuyContainers))
                    {
                        bool shouldSpawnNewOne;

                        // For example, after two containers are put back, the next two picks pass
                        // shouldSpawnNewOne as false and bring the count to 0, and the third
                        // passes true.
                        if (countOfPutoff > 0)
                        {
                            shouldSpawnNewOne = false;
                            countOfPutoff--;
                        }
                        else
                        {
                            shouldSpawnNewOne = true;
                        }

                        Container container;
                        ActionsManager.Me.Pick(container = StandsManager.Me.CreateContainer(idToCreate, this, false, shouldSpawnNewOne), null, null, true, false);

                        MasterAudio.PlaySound3DAtTransform("PlateOnTable", transform);

                        // OnBuy fires only for a non-null container; a null container instead
                        // clears ActionsManager's pick lock.
                        if (OnBuy != null && container != null)
                            OnBuy(container);
                        else if (container == null)
                            ActionsManager.Me.PickIsLocked = false;
                    }
                    break;
                case StackType.Product:
                    // Products skip the school-ability check; OnBuy receives whatever
                    // CreateProduct returned.
                    Product p = ProductsManager.Me.CreateProduct(idToCreate, this, true);
                    if (OnBuy != null) OnBuy(p);
                    break;
            }
        }
        else
        {
            // Only an empty held container whose id matches this container stack is accepted.
            if (Player.Me.ActiveContainer != null && Player.Me.ActiveContainer.movables.Count == 0 && type == StackType.Container && Player.Me.ActiveContainer.id == idToCreate)
            {
                // Captured before Drop, so the callback acts on this container no matter what the
                // player holds when the callback runs.
                IMovable movable = Player.Me.ActiveMovable;
                // The callback removes the container, counts it as put back, plays the sound and
                // reports the container to PlateCounter as destroyed.
                ActionsManager.Me.Drop(this, () =>
                { ActionsManager.Me.Remove(movable); countOfPutoff++; MasterAudio.PlaySound3DAtTransform("PlateOnTable", transform); PlateCounter.Me.ReportDestroy(movable as Container); });
            }
        }

    }
    public override void OnHover(bool over, bool beforeClick, bool lookForRange = true)
    {
        // lookForRange is not passed on to the base call.
        base.OnHover(over, beforeClick);

        // Hovering on sets the flag and starts DisplayOnHover with 0; hovering off only clears the
        // flag.
        if (over)
        {
            shouldDisplayOnHover = true;
            StartCoroutine(DisplayOnHover(0));
        }
        else
        {
            shouldDisplayOnHover = false;
        }
    }
    protected override void sendInfoToHoverWindow()
    {
        base.sendInfoToHoverWindow();
        // Besides the base behaviour, the hover window and the tutorial hover are both shown for
        // this stack.
        GUIKitchen.Me.hoverWindow.Show(this);
        GUIKitchen.Me.tutorial.ShowHover(this);
    }


    /////SAVE -> Because in first day player can change number of containers on StackOfContainer. And we need to remember this on Load system
    public ISaveable SaveYourself()
    {
        // Only the stack's id and its put-back count are saved.
        var save = new StackSave();
        save.id = idToCreate;
        save.countOfPutoff = countOfPutoff;
        return save;
    }
    public class StackSave : ISaveable
    {
        public int id, countOfPutoff;
        public void AfterLoad()
        {
            // Only the first stack found with the saved id receives the restored count.
            var stacks = FindObjectsOfType<Stack>().ToList();
            var stackInst = stacks.Find(st => st.idToCreate == id);
            stackInst.countOfPutoff = countOfPutoff;
        }

        public void BeforeSave()
        {

        }

        public bool BinaryData(out int id, out byte[] data)
        {
            // No binary payload: this save reports false with empty outputs.
            data = null;
            id = int.MinValue;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {

        }
    }
}
