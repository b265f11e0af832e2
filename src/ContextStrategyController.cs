/*
 * A singleton that matches the held object (source) and the hovered object (destination) against
 * the rule asset, then runs the matching rule in three phases: enter, main and exit strategies.
 * Each strategy is added as a component by type name. Player input is disabled for the whole flow.
 * When no rule matches, it falls back to a pick or drop strategy. The IsUseContextControll flag
 * gates the phases: ExecuteContext sets it true and ClearCurrentContext sets it false once every
 * strategy in a phase reports IsComplete. It also toggles the clickable colliders of registered
 * context objects according to the saved setting and whether the player holds something.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using LanleTix;
using DG.Tweening;

public class ContextStrategyController : Singleton<ContextStrategyController>
{
    /// <summary>
    /// Rule asset used by GetContextByObject and GetContextByGroup. When it is not assigned in the
    /// inspector, Init loads it from Resources. The `as` cast leaves it null if the asset is
    /// missing or of another type.
    /// </summary>
    [SerializeField] ContextRelationsData _relationsData;
    /// <summary>
    /// Maximum tilt in degrees between a container's up axis and world up before IsAvailableContext
    /// rejects it.
    /// </summary>
    [SerializeField] float ContainersValidAngle = 45;
    public float ContextsSpeedMutlipier = 1;

    public IMovable CurrentMovable { get; set; }
    /// <summary>
    /// These three lists hold the live components of each phase. ClearCurrentContext trims them and
    /// ClearNotDestroyedContexts empties them.
    /// </summary>
    public List<StrategyData> EnterStrategiesToExecute { get; private set; }
    public List<StrategyData> StrategiesToExecute { get; private set; }
    public List<StrategyData> ExitStrategiesToExecute { get; private set; }
    public bool IsContextControllMode { get; set; }
    /// <summary>
    /// Phase gate polled by ExecuteStrategiesFlow. It is true from the moment a phase starts until
    /// all of that phase's strategies are complete.
    /// </summary>
    public bool IsUseContextControll { get; set; }
    /// <summary>
    /// The last strategy component started. While it is non-null, IsCurrentContextMode is true and
    /// Execute refuses to start another flow.
    /// </summary>
    public BaseContextStrategy CurrentContext { get; set; }
    public List<ContextObjectData> ContextObjects { get; private set; }

    public StrategyData CurrentStrategy { get; set; }
    public ContextObjects CurrentContextRelation { get; private set; }
    public Action<ContextAnalyticsData> OnContextExecute { get; set; }

    public bool IsCurrentContextMode => CurrentContext != null;

    protected override void Init()
    {
        base.Init();

        _relationsData = _relationsData ?? Resources.Load("ContextData/ContextRelationsData") as ContextRelationsData;
        ContextObjects = new List<ContextObjectData>();
    }

    protected override void ReInit()
    {
        base.ReInit();

        // Player.Me may not exist yet in ReInit, so the hand-change subscription is deferred to
        // the first frame in which it does.
        StartCoroutine(WaitForPlayer(
            () => {
                Player.Me.HandSpawnPoint.OnChangePlayerHandMovable += OnChangePlayerHandMovable;
            }));

        GUIKitchen.Me.settings.OnContextControlChange += OnContextControlChange;

        // Applies the saved preference right away, so colliders match the setting before any hand
        // change.
        LoadSettingsData();
    }
    
    IEnumerator WaitForPlayer(Action callback)
    {
        yield return new WaitUntil(() => Player.Me != null);
        callback();
    }

    public void AddContextObjects(ContextObjectData contextObject)
    {
        ContextObjects.Add(contextObject);
        // Colliders of a newly registered object are enabled only when context mode is on and the
        // player already holds something. Otherwise they start disabled, and their inverted
        // colliders start enabled.
        SetActiveCollider(contextObject, IsContextControllMode && Player.Me != null && Player.Me.ActiveMovable != null);
    }

    private void OnChangePlayerHandMovable(IMovable movable, bool isUnregister)
    {
        // With context mode off, colliders keep whatever state they were last given.
        if (!IsContextControllMode)
            return;

        if (movable == null || isUnregister)
            ContextObjects.ForEach(value => SetActiveCollider(value, false));
        else
            ContextObjects.ForEach(value => SetActiveCollider(value, true));
    }

    private void LoadSettingsData()
    {
        // With no saved value, the default of 1 turns context mode on.
        IsContextControllMode = PlayerPrefs.GetInt("contextOn", 1) > 0;
        OnContextControlChange(IsContextControllMode);
    }

    public void RemoveContextObjects(ContextObjectData contextObject)
    {
        ContextObjects.Remove(contextObject);
    }

    private void OnContextControlChange(bool isOn)
    {
        // Iterates a copy of the list. Every object is first reset to off (inverted colliders on),
        // then the current hand state is re-applied below.
        ContextObjects.ToList().ForEach(value => SetActiveCollider(value, false));

        if (Player.Me != null)
        {
            OnChangePlayerHandMovable(Player.Me.ActiveMovable, false);
        }
    }

    /// <summary>
    /// Null entries are skipped. Inverted colliders always receive the opposite of the value given.
    /// </summary>
    private void SetActiveCollider(ContextObjectData contextObject, bool value)
    {
        foreach (var item in contextObject.ClickableCollider.Where(x => x != null))
        {
            item.enabled = value;
        }

        foreach (var item in contextObject.InvertedClickableCollider.Where(x => x != null))
        {
            item.enabled = !value;
        }
    }

    private void ChangeCustomOutline(ContextObjectData contextObject, bool value)
    {
        var clickable = contextObject.GetComponent<Clickable>();
        var renderer = clickable.GetComponent<MeshRenderer>();

        if (renderer == null)
            return;

        if (value)
            clickable.customOutline.Add(renderer);
        else
            clickable.customOutline.Remove(renderer);
    }

    public void Execute(ContextObjectData srcData, ContextObjectData destData)
    {
        // Only one flow may run at a time. Also stops when the held/hovered combination fails
        // CanExecuteAvailableContext.
        if (IsCurrentContextMode || !CanExecuteAvailableContext())
            return;

        var context = GetContext(srcData, destData);

        // GetContext returns null whenever either side is null. An empty hand (srcData null)
        // therefore always picks up destData, and a held item with no rule is dropped onto
        // destData.
        if (context == null)
        {
            if (srcData == null)
            {
                var pick = new PickStrategy();
                pick.ExecuteContext(null, destData, null);
            }
            else
            {
                var drop = new DropStrategy();
                drop.ExecuteContext(srcData, destData, null);
            }
        }
        else
        {
            // A rule can exist yet still be refused, for example for a tilted container.
            if (IsAvailableContext(srcData, destData, context))
            {
                StartCoroutine(ExecuteStrategiesFlow(context, srcData, destData));
            }
        }
    }

    /// <summary>
    /// Runs enter, main and exit phases in order, each waiting for IsUseContextControll to drop. It
    /// then destroys the leftover components, restores input and reports the elapsed time.
    /// </summary>
    private IEnumerator ExecuteStrategiesFlow(ContextObjects context, ContextObjectData srcData, ContextObjectData destData)
    {
        var startTime = Time.realtimeSinceStartup;
        
        DisableKitchenInput();

        CurrentContextRelation = context;

        EnterStrategiesToExecute = CreateStrategiesInstaces(context.EnterStrategies);

        // StartCoroutine runs ExecuteContext until its first yield, so the flag is already true
        // when ClearCurrentContext starts. With an empty phase list, ClearCurrentContext finds
        // nothing incomplete and clears the flag at once, and the phase passes in the same frame.
        StartCoroutine(ExecuteContext(EnterStrategiesToExecute, srcData, destData));
        StartCoroutine(ClearCurrentContext(EnterStrategiesToExecute));

        while (IsUseContextControll)
        {
            yield return null;
        }

        // Main strategies are created with isUpdate true. The first one becomes the default
        // current strategy.
        StrategiesToExecute = CreateStrategiesInstaces(context.Strategies, true);
        ReturnToDefaultStrategy();

        // No ClearCurrentContext is started for this phase. It ends through CloseCurrentContext
        // (right click, or a call from elsewhere) or the empty-rule branch below.
        StartCoroutine(ExecuteContext(StrategiesToExecute, srcData, destData));

        while (IsUseContextControll)
        {
            foreach (var strategy in context.Strategies)
            {
                if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH))
                {
                    CloseCurrentContext();
                }

                // Strategies bound to LBM, RBM or RTM are never switched to by key here.
                if (!HasStrategyCorrectInputType(strategy))
                    continue;

                // The button name polled is the InputType enum name of the strategy's Input value.
                var buttonName = ((InputType) strategy.Input).ToString();
                var pressedKey = JoyfulInput.GetButtonDown(buttonName, InputLibraryType.BOTH);

                // Keys switch strategy only while the default (first) strategy is current. For
                // example, with [A default, B on X, C on X], pressing X while A is current selects
                // B if B.Context.CanTryExecuteContext() is true, else C. If neither can, A stays
                // current.
                if (IsCurrentStrategyDefault(StrategiesToExecute) && pressedKey)
                {
                    var sameStrategies =
                        StrategiesToExecute.Where(value => value.Strategy.Input == strategy.Input).ToList();

                    if (sameStrategies.Count() == 1)
                    {
                        CurrentStrategy = sameStrategies.First();
                    }
                    else
                    {
                        foreach (var sameStrategy in sameStrategies)
                        {
                            if (sameStrategy.Context.CanTryExecuteContext())
                            {
                                CurrentStrategy = sameStrategy;
                                break;
                            }
                        }
                    }
                }
            }

            // A rule with no main strategies completes at once, so the flow continues straight to
            // the exit phase.
            if (!context.Strategies.Any())
            {
                StrategiesToExecute.ForEach(value => value.Strategy.Complete());
                StartCoroutine(ClearCurrentContext(StrategiesToExecute));
                
                CurrentStrategy = null;
            }

            yield return null;
        }

        ExitStrategiesToExecute = CreateStrategiesInstaces(context.ExitStrategies);

        StartCoroutine(ExecuteContext(ExitStrategiesToExecute, srcData, destData));
        StartCoroutine(ClearCurrentContext(ExitStrategiesToExecute));

        while (IsUseContextControll)
        {
            yield return null;
        }

        // Components flagged DestroyAfterAll survive their own phase and are destroyed only here,
        // after every phase has finished.
        ClearNotDestroyedContexts(EnterStrategiesToExecute);
        ClearNotDestroyedContexts(StrategiesToExecute);
        ClearNotDestroyedContexts(ExitStrategiesToExecute);

        CurrentContextRelation = null;

        EnableKitchenInput();

        // Duration uses real time, so it includes every frame spent waiting in all three phases.
        if (OnContextExecute != null)
            OnContextExecute(new ContextAnalyticsData(srcData, destData, Time.realtimeSinceStartup - startTime));
    }

    private bool HasStrategyCorrectInputType(ContextStrategies strategy)
    {
        return strategy.Input != (int)InputType.LBM && strategy.Input != (int)InputType.RBM && strategy.Input != (int)InputType.RTM;
    }

    private bool IsCurrentStrategyDefault(List<StrategyData> strategies)
    {
        return strategies != null && strategies.Any() && CurrentStrategy == strategies.First();
    }

    public void ReturnToDefaultStrategy()
    {
        if (StrategiesToExecute.Any())
            CurrentStrategy = StrategiesToExecute.First();
    }

    /// <summary>
    /// Ignored while photo mode is on. Marking every main strategy complete lets
    /// ClearCurrentContext finish. That clears the flag and ends the main-phase loop. The callback
    /// runs after that cleanup.
    /// </summary>
    public void CloseCurrentContext(Action callback = null)
    {
        if (!PhotoModeEffects.Me.PhotoModeEnabled)
        {
            StrategiesToExecute.ForEach(value => value.Strategy.Complete());
            StartCoroutine(ClearCurrentContext(StrategiesToExecute, callback));
            CurrentStrategy = null;
            KitchenInput.Me.CursorLocked = true;
        }
    }

    /// <summary>
    /// Selects the first main strategy whose component is of type T. If there is none, the current
    /// strategy is left as is.
    /// </summary>
    public void ChangeCurrentContext<T>() where T : BaseContextStrategy
    {
        var strategyData = StrategiesToExecute.Find(value => value.Context is T);

        if (strategyData != null && StrategiesToExecute.Contains(strategyData))
            CurrentStrategy = strategyData;
    }

    /// <summary>
    /// Each entry's Name is resolved with Type.GetType and added as a component on this
    /// controller's GameObject. IsComplete is reset on the rule entry itself, so the shared rule
    /// data is modified on every run.
    /// </summary>
    private List<StrategyData> CreateStrategiesInstaces(List<ContextStrategies> strategies, bool isUpdate = false)
    {
        var strategiesInstance = new List<StrategyData>();

        foreach (var strategy in strategies)
        {
            var strategyType = Type.GetType(strategy.Name);
            var context = gameObject.AddComponent(strategyType) as BaseContextStrategy;

            strategy.IsComplete = false;

            strategiesInstance.Add(new StrategyData(context, strategy, isUpdate));
        }

        return strategiesInstance;
    }

    /// <summary>
    /// Object-specific relations take precedence. Group relations are consulted only when no rule
    /// matches by object type. When one rule yields several relations, an error is logged and the
    /// first is used.
    /// </summary>
    private ContextObjects GetContext(ContextObjectData srcData, ContextObjectData destData)
    {
        IEnumerable<ContextObjects> context = null;
        if (srcData == null || destData == null)
            return null;

        context = GetContextByObject(srcData, destData);

        if (context != null)
        {
            if (context.Count() > 1)
            {
                Debug.LogErrorFormat("Found too many object relations: {0} -> {1}", srcData.ToString(), destData.ToString());
                return context.First();
            }
            else if (context.Count() == 1)
            {
                return context.First();
            }
        }
        else
        {
          context = GetContextByGroup(srcData, destData);

          if (context != null)
          {
              if (context.Count() > 1)
              {
                  Debug.LogErrorFormat("Found too many group relations: {0} -> {1}", srcData.ToString(), destData.ToString());
                  return context.First();
              }
              else if (context.Count() == 1)
              {
                  return context.First();
              }
          }
        }

        return null;
    }

    private IEnumerable<ContextObjects> GetContextByObject(ContextObjectData srcData, ContextObjectData destData)
    {
        // A rule matches when its Tool equals the source type and one of its Objects entries
        // equals the destination type. SingleOrDefault returns null for no match and throws if
        // more than one rule matches.
        return _relationsData.ContextRules
            .Where(x => x.Tool == srcData.Type && x.Objects.Where(z => z.ContextObject == destData.Type).Any())
            .Select(x => x.Objects.Where(z => z.ContextObject == destData.Type))
            .SingleOrDefault();        
    }

    private IEnumerable<ContextObjects> GetContextByGroup(ContextObjectData srcData, ContextObjectData destData)
    {
        // Same lookup as GetContextByObject, but keeps group entries that
        // ContextExtensions.IsGroupCorrect accepts for destData.Groups.
        return _relationsData.ContextRules
            .Where(x => x.Tool == srcData.Type && x.Groups.Where(z => ContextExtensions.IsGroupCorrect(destData.Groups, z.ContextGroup)).Any())
            .Select(x => x.Groups.Where(z => ContextExtensions.IsGroupCorrect(destData.Groups, z.ContextGroup)))
            .SingleOrDefault();        
    }

    /// <summary>
    /// Instant strategies start back to back in the same frame. A non-instant one waits until the
    /// previous non-instant strategy invokes its callback. strategyExecuted starts true, so the
    /// first waiting strategy starts immediately. An instant strategy also sets it true, so in [B
    /// waits, D instant, C waits] C starts without waiting for B.
    /// </summary>
    private IEnumerator ExecuteContext(List<StrategyData> strategies, ContextObjectData srcData, ContextObjectData destData)
    {
        bool canExecute = true;
        bool strategyExecuted = true;

        IsUseContextControll = true;

        foreach (var item in strategies)
        {
            canExecute = item.Strategy.ExecuteInstant;

            if (canExecute)
            {
                CurrentContext = item.Context.ExecuteContext(srcData, destData, item.Strategy);
                strategyExecuted = true;
            }
            else
            {
                while (!strategyExecuted)
                {
                    yield return null;
                }

                strategyExecuted = false;
                CurrentContext = item.Context.ExecuteContext(srcData, destData, item.Strategy, () => { strategyExecuted = true; });
            }
        }

        yield return null;
    }

    /// <summary>
    /// Polls every frame until all strategies report IsComplete. It then destroys components not
    /// flagged DestroyAfterAll and removes them from the list passed in, which is the phase list
    /// itself. Clearing the flag releases the waiting flow.
    /// </summary>
    public IEnumerator ClearCurrentContext(List<StrategyData> strategies, Action callback = null)
    {
        while (!strategies.All(value => value.Strategy.IsComplete))
        {
            yield return null;
        }

        CurrentContext = null;

        strategies.Where(value => !value.Strategy.DestroyAfterAll).ToList().ForEach(value => Destroy(value.Context));
        strategies.RemoveAll(value => !value.Strategy.DestroyAfterAll);

        IsUseContextControll = false;

        if (callback != null)
            callback();
    }

    public void ClearNotDestroyedContexts(List<StrategyData> strategies)
    {
        strategies.Where(value => value.Strategy.DestroyAfterAll).ToList().ForEach(value => Destroy(value.Context));
        strategies.Clear();
    }

    private void EnableKitchenInput()
    {
        KitchenInput.Me.PlayerMovementEnabled = true;
        KitchenInput.Me.EnableClick();
        KitchenInput.Me.SetCursor(true);
    }

    private void DisableKitchenInput()
    {
        KitchenInput.Me.PlayerMovementEnabled = false;
        KitchenInput.Me.DisableClick();
        KitchenInput.Me.SetCursor(true);
    }

    /// <summary>
    /// Missing arguments default to the held item and the hovered object. It returns false unless
    /// both are present.
    /// </summary>
    public bool IsAvailableContext(ContextObjectData srcData = null, ContextObjectData destData = null, ContextObjects context = null)
    {
        if (srcData == null && Player.Me.ActiveMovable != null)
            srcData = Player.Me.ActiveMovable.gameObject.GetComponent<ContextObjectData>();

        if (destData == null && KitchenInput.Me.CurrentHovered != null)
            destData = KitchenInput.Me.CurrentHovered.gameObject.GetComponent<ContextObjectData>();

        if (srcData == null || destData == null)
            return false;

        if (destData != null)
        {
            var movable = destData.GetComponent<IMovable>();

            bool isKnifePickRecepiedOnSlicingContainer = srcData.GetComponent<KnifeBetter>() && movable is SliceContainer;
            if (isKnifePickRecepiedOnSlicingContainer)
            {
                // Worked example with ContainersValidAngle 45: a container on its side (90°) is
                // rejected, while 30° or upside down (170°, above 135) is accepted. An accepted
                // knife-on-slice-container case skips the rule lookup and returns true.
                var angle = Vector3.Angle(Vector3.up, destData.transform.up);
                if (angle > ContainersValidAngle && angle < 180 - ContainersValidAngle)
                {
                    return false;
                }

                destData.StartObjectPosition = destData.GetComponent<SliceContainer>().MainSpawnPoint.transform;

                return true;
            }

            // Other containers are rejected whenever tilted more than the limit, including upside
            // down.
            if (movable != null && movable is Container && !(movable is SliceContainer) && Vector3.Angle(Vector3.up, destData.transform.up) > ContainersValidAngle)
            {
                return false;
            }
        }

        if (context == null)
        {
            context = GetContext(srcData, destData);
        }

        // srcData is non-null here, so the result is true only when a rule was found.
        if (context != null || (context == null && srcData == null))
            return true;

        return false;
    }

    /// <summary>
    /// Returns the first main-phase component of type T, or null. Only components not yet destroyed
    /// by ClearCurrentContext remain in the list.
    /// </summary>
    public BaseContextStrategy GetContext<T>() where T : BaseContextStrategy
    {
        var context = StrategiesToExecute.Where(value => value.Context as T != null);

        if (context != null && context.Any())
            return context.First().Context;

        return null;
    }

    public bool CanExecuteAvailableContext()
    {
        // While standard actions are locked, nothing may start.
        if (ActionsManager.Me.StandardActionsAreLocked)
        {
            return false;
        }
        else 
        {
            IMovable srcObject = Player.Me.ActiveMovable;
            Clickable destObject = KitchenInput.Me.CurrentHovered;

            ContextObjectData srcObjectData = null;
            ContextObjectData destObjectData = null;

            if (srcObject != null)
                srcObjectData = srcObject.gameObject.GetComponent<ContextObjectData>();

            if (destObject != null)
                destObjectData = destObject.GetComponent<ContextObjectData>();

            // The extra checks apply only when both the held item and the hovered object carry
            // ContextObjectData. Every other case is allowed.
            if (srcObjectData != null && destObjectData != null)
            {
                if (destObject is ProductPart)
                {
                    return ProductPartExecuteConditions(destObject, srcObjectData);
                }
                else if (destObject is BakeTrayContainer && srcObject != null)
                {
                    return UseContextInOvenStandsAndRack(destObject);
                }
                else if (destObject is MixContainer && srcObject != null)
                {
                    return UseContextInMixContainer(destObject);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// False when the hovered object has no MixContainer. A container placed in a MixerStand
    /// accepts only a ProductPart while the stand is not running. Any other placement accepts
    /// everything.
    /// </summary>
    private bool UseContextInMixContainer(Clickable currentHovered)
    {
        var mixContainer = currentHovered.GetComponent<MixContainer>();
        if (mixContainer != null)
        {
            var spawnPoint = mixContainer.OwnerSpawnPoint;
            MixerStand mixerStand = null;

            if (spawnPoint != null)
            {
                mixerStand = spawnPoint.Owner as MixerStand;

                if (mixerStand != null)
                {
                    if (!mixerStand.IsRunning && Player.Me.ActiveMovable is ProductPart)
                    {
                        return true;
                    }

                    return false;
                }
            }

            return true;
        }

        return false;
    }

    private bool UseContextInOvenStandsAndRack(Clickable currentHovered)
    {
        var bakeContainer = currentHovered.GetComponent<BakeTrayContainer>();
        // A tray sitting in a spawn point whose destinations include Containers_Bake is refused.
        if (bakeContainer != null && bakeContainer.OwnerSpawnPoint != null && bakeContainer.OwnerSpawnPoint.movableDestinations.Contains(MovableDestination.Containers_Bake))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Parts not owned by a Container are always allowed. A knife needs a Slicing container. A
    /// spatula needs a Frying, Baking, Grill, Plate or Slicing one. Other tools are not restricted.
    /// </summary>
    private bool ProductPartExecuteConditions(Clickable currentHovered, ContextObjectData srcObjectData)
    {
        var part = currentHovered as ProductPart;

        var container = part.Owner as Container;

        if (container == null)
            return true;

        if (srcObjectData.Type == ContextObjectsTypes.Knife && container.category != UtensilCategory.Slicing)
            return false;

        if ((srcObjectData.Type == ContextObjectsTypes.Spatula)
            && (container.category != UtensilCategory.Frying && container.category != UtensilCategory.Baking && container.category != UtensilCategory.Grill
            && container.category != UtensilCategory.Plate && container.category != UtensilCategory.Slicing))
            return false;

        return true;
    }
}
