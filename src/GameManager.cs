using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;


using DarkTonic.MasterAudio;

using DG.Tweening;


/// <summary>
/// Main game loop manager
/// </summary>
public class GameManager : LanleTix.Singleton<GameManager>
{
    // Const
    private const int KITCHEN_SCENE_INDEX = 1;
    /// <summary>
    /// Build index of a scene not loaded anywhere in this class; only KITCHEN_SCENE_INDEX is passed
    /// to the scene loader.
    /// </summary>
    private const int BELLATIX_SCENE_INDEX = 2;


    // Public
    public event Action OnLoadSceneComplete;
    /// <summary>
    /// Raised once per finished day, after the caller's onEnd and only when NextDayCoroutine
    /// reaches its end.
    /// </summary>
    public event Action OnNextDay;
    /// <summary>
    /// True from NextDay until the last line of NextDayCoroutine; NextDay refuses to start while it
    /// is set, so two day endings never overlap.
    /// </summary>
    public bool DuringNextDayCoroutine { get; private set; }

    /// <summary>
    /// Informs that the player can walk and see stands (entered in-game or in the Sandbox)
    /// </summary>
    public static bool DuringGame
    {
        // Static, so the flag survives the scene reloads done by LoadKitchenScene.
        get { return duringGame; }
        private set
        {
            duringGame = value;

            // Only entering the game touches music; setting false leaves the music state as it is.
            if (value)
            {
                // Mute music imidiate and assign radio music mode
                MusicMenager.Me.InstantMute(MusicMenager.MusicMode.MainMenu);
                MusicMenager.Me.IncreaseRadio();
            }
        }
    }
    /// <summary>
    /// Set only by PauseTime and UnpauseTime; PauseTimeScale leaves it untouched.
    /// </summary>
    public static bool Paused { get; private set; }

    // Private
    private static bool duringGame = false;

    /// <summary>
    /// Shared by both pause pairs. Zero means nothing was saved, and the unpause methods then fall
    /// back to a time scale of 1.
    /// </summary>
    private float timeScaleBackup = 0f; // For TimeManager purpose only (in fact)


    /// <summary>
    /// Initial initialization (not singleton)
    /// </summary>
    protected override void Init()
    {
        // The lock is off here, so the EventSystem object is kept on first start.
        base.Init();

        // Hide the kitchen scene
        ClearAndHideKitchenScene(false);
    }



    #region GAME FLOW
    /// <summary>
    /// Loads current kitchen, removes all its contents (stands, get stands and customer's queue) and menu's
    /// </summary>
    public void EmptyGame(Action onComplete = null)
    {
        // Every flow bails out quietly until bundles are loaded; onComplete is then never called.
        if (!AssetBundleManager.Me.BundlesLoaded)
            return;

        // Hide the kitchen scene
        ClearAndHideKitchenScene(true);

        // Show the loadscreen
        KitchenSceneSetter.Me.SetLoadScreen(true, true);
        // Delegate to load the kitchen scene and -then- show it
        StartCoroutine(LoadKitchenScene(() =>
        {
            // Load the kitchen scene asynchronously
            KitchenSceneSetter.Me.SetLoadScreen(true, false);

            StartCoroutine(ShowKitchenScene(() =>
            {
                // End of all steps - raising "KitchenLoadComplete" event and deactiving load screen

                // Hide the loadscreen
                KitchenSceneSetter.Me.SetLoadScreen(false, false);

                // Informs that the player can enter the game
                DuringGame = true;

                // Turn on all audio effects on again
                AmbientManager.Me.TurnOn();

                // Player is not in sandbox mode
                SandboxManager.Me.IsSandBox = false;
                // RecipesManager is not triggering new recipes
                RecipesManager.Me.active = false;
                // Runs after ShowKitchenScene has set active back to true, which the line above
                // clears again.
                RecipesManager.Me.RefreshRecipesLists(true);

                // Products should be re-set
                ProductsManager.Me.ResetProducts();

                // Update player data
                Player.Me.Awake(); Player.Me.Start();

                // Execute delegated end
                if (null != onComplete)
                    onComplete();
            }));
        }));
    }

    /// <summary>
    /// Loads current kitchen, removes all its contents (stands, get stands and customer's queue) and menu's
    /// </summary>
    public void StartTutorial(Action onComplete = null)
    {
        if (!AssetBundleManager.Me.BundlesLoaded)
            return;
        
        // Hide the kitchen scene
        ClearAndHideKitchenScene(true);

        // Show the loadscreen
        KitchenSceneSetter.Me.SetLoadScreen(true, true);


        // Cash is set before the scene loads, so anything reading it during the load sees StartCash.
        PlayerStats.Me.ForceSetCash(PlayerStats.StartCash);

        // Delegate to load the kitchen scene and -then- show it
        StartCoroutine(LoadKitchenScene(() =>
        {
            // Load the kitchen scene asynchronously
            KitchenSceneSetter.Me.SetLoadScreen(true, false);

            StartCoroutine(ShowKitchenScene(() =>
            {
                // End of all steps - raising "KitchenLoadComplete" event and deactiving load screen

                // Hide the loadscreen
                KitchenSceneSetter.Me.SetLoadScreen(false, false);

                // Informs that the player can enter the game
                DuringGame = true;

                // Turn on all audio effects on again
                AmbientManager.Me.TurnOn();

                // The tutorial reuses sandbox mode; this also makes NextDayCoroutine return early,
                // so a tutorial day never completes.
                SandboxManager.Me.IsSandBox = true;
                RecipesManager.Me.RefreshRecipesLists(true);
                
                // Execute delegated end
                if (null != onComplete)
                    onComplete();
            }));
        }));
    }
   
    /// <summary>
    /// Loads stands' levels for sandbox, resets and unlocks products
    /// </summary>
    public void StartSandbox(Action onComplete = null)
    {
        if (!AssetBundleManager.Me.BundlesLoaded)
            return;

        // Hide the kitchen scene
        ClearAndHideKitchenScene(true);

        // Show the loadscreen
        KitchenSceneSetter.Me.SetLoadScreen(true, true);


        // Enter sandbox
        SandboxManager.Me.IsSandBox = true;

        // Delegate to load the kitchen scene and -then- show it
        StartCoroutine(LoadKitchenScene(() =>
        {
            // Load the kitchen scene asynchronously
            KitchenSceneSetter.Me.SetLoadScreen(true, false);



            // Loaded from resources. A null result is skipped and the kitchen shows with the
            // scene's own layout.
            CookingSave toLoad = SaveLoadManager.Me.Load("defaultSaveSandbox", true);

            if (null != toLoad)
                // Unobstructively load savegame
                toLoad.ApplyLoad();

            // Show the kitchen scene
            StartCoroutine(ShowKitchenScene(() =>
            {
                // End of all steps - raising "KitchenLoadComplete" event and deactiving load screen

                // Hide the loadscreen
                KitchenSceneSetter.Me.SetLoadScreen(false, false);

 
                // Set before cash and product unlocks, so the music switch of DuringGame happens
                // first.
                DuringGame = true;


                // Player is in sandbox mode - set infinite amounts
                PlayerStats.Me.ForceSetCash(1000000);

                // Turn on all audio effects on again
                AmbientManager.Me.TurnOn();

                // Refresh all products and their properties
                ProductsManager.Me.ResetProducts();
                // Must follow ResetProducts, which would otherwise undo the unlock.
                ProductsManager.Me.UnlockAllProducts();

                // Sandbox mode enabled
                SandboxManager.Me.SetSandboxMode();
                

                // Execute delegated end
                if (null != onComplete)
                    onComplete();
            }));
        }));
    }
    /// <summary>
    /// Loads kitchen with default stands' levels and unlocks first products (i.e. fresh pack)
    /// </summary>
    public void NewGame(int levelStart = 0)
    {
        if (!AssetBundleManager.Me.BundlesLoaded)
            return;

        // Hide the kitchen scene
        ClearAndHideKitchenScene(true);

        // Show the loadscreen
        KitchenSceneSetter.Me.SetLoadScreen(true, true);

        // Delegate to load the kitchen scene and -then- show it
        StartCoroutine(LoadKitchenScene(() =>
        {
            // Load the kitchen scene asynchronously
            KitchenSceneSetter.Me.SetLoadScreen(true, false);


            // The fresh-start layout is read from resources; a null result leaves the scene as
            // built.
            CookingSave toLoad = SaveLoadManager.Me.Load("defaultSave", true);

            if (null != toLoad)
                // Unobstructively load savegame
                toLoad.ApplyLoad();

            // Show the kitchen scene
            StartCoroutine(ShowKitchenScene(() =>
            {
                // End of all steps - raising "KitchenLoadComplete" event and deactiving load screen

                // Hide the loadscreen
                KitchenSceneSetter.Me.SetLoadScreen(false, false);

                // Informs that the player can enter the game
                DuringGame = true;


                // Turn on all audio effects on again
                AmbientManager.Me.TurnOn();

                // Player is not in sandbox mode
                SandboxManager.Me.IsSandBox = false;

                PlayerStats.Me.OnNewGameStart();
                // The base fame level is applied after OnNewGameStart, so that reset does not undo
                // it.
                PlayerStats.Me.ChangeFameLevel(Constants.Me.GetFameLevelInfo(levelStart), false, false);

                // Sets the starting fame
                if (levelStart > 0)
                {
                    // The start level's minimum plus a share of the gap to the next one.
                    PlayerStats.Me.fame = Constants.Me.GetFameLevelInfo(levelStart).minFame + Mathf.CeilToInt(((Constants.Me.GetFameLevelInfo(levelStart + 1).minFame - Constants.Me.GetFameLevelInfo(levelStart).minFame) * 0.4f));
                }

                // Refresh all products and their properties
                ProductsManager.Me.ResetProducts();
                // StandsStartStateManager.Me was nulled in ClearAndHideKitchenScene; this call
                // relies on the newly loaded scene having set it again.
                StandsStartStateManager.Me.RefreshState();
                Hintorial.Me.Raise(HintorialType.Start, new HintorialArgs("hintorial_start", "hintorial_start_desc"));

                // Unlike the tutorial and sandbox flows, only a new or loaded game turns the
                // camera on here.
                FpsCamera.Me.SetCameraActive(true);

                TimeManager.Me.Init();
                FirstPlayTutorial.Me.FirstPlayFinished = false;
                RecipesManager.Me.OnNewGameStart();

                // Open the daily choice of goodys
                CoroutineManager.Me.StartWaitForSeconds(() =>
                {
                    // Opened one second after the scene is shown, once every setup step above has
                    // run.
                    GUIKitchen.Me.firstPlayChoice.OpenWindow();
                }, 1);
            }));
        }));
    }

    /// <summary>
    /// Loads kitchen with saves stands and workers
    /// </summary>
    /// <param name="filepath">Save name</param>
    /// <param name="fromResources">Is supposed to be loaded from resources?</param>
    public void LoadGame(string filepath, bool fromResources)
    {
        if (!AssetBundleManager.Me.BundlesLoaded)
            return;

        // Hide the kitchen scene
        ClearAndHideKitchenScene(true);

        // Show the loadscreen
        KitchenSceneSetter.Me.SetLoadScreen(true, true);

        // Delegate to load the kitchen scene and -then- show it
        StartCoroutine(LoadKitchenScene(() =>
        {
            // Load the kitchen asynchronously
            KitchenSceneSetter.Me.SetLoadScreen(true, false);


            // The save is applied before ShowKitchenScene, so objects restored by it are in place
            // when the kitchen becomes visible.
            CookingSave toLoad = SaveLoadManager.Me.Load(filepath, fromResources);

            if (null != toLoad)
                // Unobstructively load savegame
                toLoad.ApplyLoad();

            // Show the kitchen scene
            StartCoroutine(ShowKitchenScene(() =>
            {
                // End of all steps - raising "KitchenLoadComplete" event and deactiving load screen

                AmbientManager.Me.TurnOn();

                // Hide the loadscreen
                KitchenSceneSetter.Me.SetLoadScreen(false, false);

                // Refresh all events as the player may do a "ctrl+L" in the middle of day
                if (SandboxManager.Me.IsSandBox)
                {
                    //... reset all products in sandbox mode and set infinite amounts
                    ProductsManager.Me.ResetProducts();
                    ProductsManager.Me.UnlockAllProducts();
                }
                else
                {
                    // Only outside sandbox, where day events matter; sandbox instead unlocks every
                    // product.
                    EventsManager.Me.RefreshEvents();
                    ProductsManager.Me.ResetProducts();
                }


                // Informs that the player can enter the game
                DuringGame = true;

                FpsCamera.Me.SetCameraActive(true);
            }));
        }));
    }

    /// <summary>
    /// Loads MainMenu scenes, center screen and unlocks all products for demonstration-purpose only
    /// </summary>
    public void OpenMainMenu(Action onComplete = null)
    {
        // Also guarded, so without bundles the menu cannot be opened and the game state stays as
        // it is.
        if (!AssetBundleManager.Me.BundlesLoaded)
            return;

        // Hide the kitchen scene
        ClearAndHideKitchenScene(true);

        // Informs that the player is exit the game to the main menu
        DuringGame = false;

        // Show the loadscreen
        KitchenSceneSetter.Me.SetLoadScreen(true, true);


        // Started before the load, which then fades and mutes main menu music in LoadKitchenScene.
        MusicMenager.Me.ChangeMusicSource(MusicMenager.MusicMode.MainMenu, true);

        // Delegate to load the kitchen scene and -then- show it
        StartCoroutine(LoadKitchenScene(() =>
        {
            // Load the kitchen asynchronously
            KitchenSceneSetter.Me.SetLoadScreen(false, false);


            // Unlock all products for demonstrating them
            ProductsManager.Me.UnlockAllProducts();


            // Execute delegated end
            if (null != onComplete)
                onComplete();
        }));
    }
    #endregion


    #region SCENE HANDLING
    /// <summary>
    /// Clears static registries that would otherwise keep references to objects of the scene being
    /// replaced. setLock also destroys the EventSystem.
    /// </summary>
    private void ClearAndHideKitchenScene(bool setLock)
    {
        StandsManager.Me.WorkingStands.Clear();
        StandsManager.Me.BrokenStands.Clear();

        ActionDestructable.ActionDestructables.Clear();
        // Static, so it would otherwise still point at a stand from the old scene.
        Stand.LockedStand = null;

        // Stops pending recipe spawns before their lists are cleared.
        RecipesManager.Me.StopAllCoroutines();
        RecipesManager.Me.currentRecipes.Clear();
        RecipesManager.Me.forThisDayRecipes.Clear();
        RecipesManager.Me.active = false;

        DoorDestruction.BrokableDoors.Clear();
        DestructibleBase.DestructibleBases.Clear();
        LightDestruction.Lights.Clear();
        TVDestruction.TVList.Clear();
        FanDestruction.Fans.Clear();
        // Reset together with the list so the next scene's lights record their own start values.
        LightSwitch.startIntensity = 0;
        LightSwitch.allLights.Clear();


        // Nulled so no code reaches the instance from the destroyed scene before the new scene
        // sets it again.
        StandsStartStateManager.Me = null;

        PlateCounter.Me.ClearPlates();

        MasterAudio.StopEverything();

        // Hide entire scene
        StartCoroutine(KitchenSceneSetter.Me.SetKitchen(false));

        Mop.IsActive = false;

        // Failures while closing sounds are ignored so the rest of the teardown and the load still
        // go on.
        try { AmbientManager.Me.CloseAllSounds(); }
        catch { }

        if (setLock)
        {
            // Destroyed at once, not at end of frame, so the EventSystem brought by the next scene
            // does not run alongside it.
            GameObject eventSystem = GameObject.Find("EventSystem");
            if (null != eventSystem)
                DestroyImmediate(eventSystem);
        }
    }

    /// <summary>
    /// Shows the kitchen scene essentials
    /// </summary>
    private IEnumerator ShowKitchenScene(Action OnSetEnd)
    {
        // Set the kitchen around a while...
        yield return StartCoroutine(KitchenSceneSetter.Me.SetKitchen(true));

        // Enabled only after the kitchen is visible; callbacks like EmptyGame may turn it off
        // again.
        RecipesManager.Me.active = true;

        Time.timeScale = 1;
        StandsManager.Me.simTickTimeMod = 1;

        if (null != OnSetEnd)
        {
            Time.timeScale = 1;
            // The callback runs before OnLoadSceneComplete, so subscribers see its setup done.
            OnSetEnd();
        }

        if (null != OnLoadSceneComplete)
            OnLoadSceneComplete();
    }
    #endregion


    #region DAY ENDING
    /// <summary>
    /// Simulate the "end of the day" view
    /// </summary>
    public void NextDay(Action onEnd = null)
    {
        // A second call during a running day end is dropped; its onEnd is never called.
        if (!AssetBundleManager.Me.BundlesLoaded || DuringNextDayCoroutine)
            return;

        DuringNextDayCoroutine = true;

        // Stops the clock before recipes finish, so no time passes during the summary.
        TimeManager.Me.timeRunning = false;

        RecipesManager.Me.FinishDay();      

        StartCoroutine(NextDayCoroutine(() =>
        {
            if (null != onEnd)
                onEnd();

            if (null != OnNextDay)
                OnNextDay();
        }));
    }
    #endregion

    #region PAUSE

    /// <summary>
    /// Handles MasterAudio stuff
    /// </summary>
    public void PauseTimeScale()
    {
        // Saves whatever scale is current, even 0; a second call then saves 0, and unpausing falls
        // back to 1.
        timeScaleBackup = Time.timeScale;
        Time.timeScale = 0;
        MasterAudio.PauseEverything();
    }
    /// <summary>
    /// Handles MasterAudio stuff
    /// </summary>
    public void UnPauseTimeScale()
    {
        // A saved 0 counts as nothing saved, so unpausing never leaves the game frozen.
        if (timeScaleBackup != 0)
        {
            Time.timeScale = timeScaleBackup;
        }
        else
        {
            Time.timeScale = 1;
        }
        MasterAudio.UnpauseEverything();
    }

    public void PauseTime()
    {
        // Guard against a second pause: without it the backup would become 0 and the old scale
        // would be lost.
        if (Time.timeScale != 0)
        {
            timeScaleBackup = Time.timeScale;
            Time.timeScale = 0.0f;

            Paused = true;
            MasterAudio.PauseEverything();
        }        
    }
    public void UnpauseTime()
    {  
        // Runs even without an earlier pause; with no saved scale it sets 1.
        if (timeScaleBackup != 0)
        {
            Time.timeScale = timeScaleBackup;
        }
        else
        {
            Time.timeScale = 1;
        }

        Paused = false;
        MasterAudio.UnpauseEverything();
    }
    #endregion

    /// <summary>
    /// Shows the post-day view and handles some daily events
    /// </summary>
    /// <returns></returns>
    private IEnumerator NextDayCoroutine(Action onEnd = null)
    {
        // The pause menu stays blocked until this coroutine ends.
        GUIKitchen.Me.BlockPauseMenu(true);


        // Do not finish SANDBOX day
        if (SandboxManager.me.IsSandBox)
        {
            // Returns without calling onEnd, after releasing the pause menu, the clock and the
            // day end flag.
            GUIKitchen.Me.BlockPauseMenu(false);
            TimeManager.Me.timeRunning = true;
            DuringNextDayCoroutine = false;
            yield break;
        }

        AchievementsManager.Me.ExecuteEvent(AchievementsManager.Action.NoRefundDay, null);

        // Stop stands' spawning recipes
        RecipesManager.Me.active = false;

        
        // Gives the player two seconds between the day ending and the input being taken away.
        yield return new WaitForSeconds(2f);
        
        // Block the player until the day ends
        KitchenInput.Me.DisableClick();


        if (GUIKitchen.Me.boxOfStuff.IsActive)
        {
            GUIKitchen.Me.boxOfStuff.CloseWindow();
            // Short wait so the window can close before the next UI step.
            yield return new WaitForSeconds(0.2f);
        }

        // when the day summary is shown, we don't want holding player
        // if writer is visible, close it
        if (ContextStrategyController.Me.IsContextControllMode && ContextStrategyController.Me.CurrentContextRelation != null)
        {
            ContextStrategyController.Me.CloseCurrentContext();
            // Waits until the context is really closed, which may take frames.
            while (ContextStrategyController.Me.CurrentContextRelation != null)
            {
                yield return null;
            }
        }

        // release player from stand if locked
        if (Stand.LockedStand != Player.Me)
        {
            // Lock is asked for, then polled until Stand.LockedStand becomes the player.
            Player.Me.Lock();
            while (Stand.LockedStand != Player.Me)
                yield return null;
        }



        // If player level is above 0 and he lost some fame (i.e. refunded the day)
        // he will lose a level
        var currentFameLevel = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel);
        // Fame is checked against the current level's floor before NextDay sums the day.
        if (currentFameLevel.level > 0 && PlayerStats.Me.fame < currentFameLevel.minFame)
        {
            if (PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FirstStarEarned))
            {
                // lose fame for level down
                int newFame = Mathf.CeilToInt(currentFameLevel.minFame * Constants.Me.FameLostPercentage);
                // Sets fame to a fixed share of the floor. For example, floor 100 and share 0.5
                // give 50; ChangeFame gets 50 minus the current fame.
                FameInfo newLevel = PlayerStats.Me.ChangeFame(newFame - PlayerStats.Me.fame);
                PlayerStats.Me.ChangeFameLevel(newLevel, true);

                EventsManager.Me.InvokeEvent("FameLost");
            }
        }
               
        // give away quests rewards
        CS.DailyQuests.DailyQuestsManager.Me.GetQuestsRewards();

        // Summing the current day
        PlayerStats.DayHistory dayHistory = PlayerStats.Me.NextDay();
        // Read after NextDay, so it is the day before the one just summed.
        PlayerStats.DayHistory previousDayHistory = PlayerStats.Me.SecondToLastDay;
        
        int place = 0;
        // place stays 0 when there is no contest and is passed as such to the day summary.
        if (EventsManager.Me.ContestDay)
        {
            List<float> results = PlayerStats.Me.GetContestScore(dayHistory.dayNum, out place);
            // Contest experience is added before any summary window reads dayHistory, and booked.
            dayHistory.dailyExp.Add(PlayerStats.ExperienceType.Contest, Constants.Me.GetContestExperince(place));
            PlayerStats.Me.AddExperience(Constants.Me.GetContestExperince(place), PlayerStats.ExperienceType.Contest);
            PlayerStats.Me.SumUpLeveling();
            GUIKitchen.Me.contestSummary.PrepareContestSummary(place, results, dayHistory, previousDayHistory);
            GUIKitchen.Me.contestSummary.OpenWindow();

            while (!GUIKitchen.Me.contestSummary.Accepted)
                yield return null;
        }

        KitchenInput.Me.PlayerMovementEnabled = false;
        PhotoModeEffects.Me.BlockPhotomode = true;
        GUIKitchen.Me.daySummary.OpenWindow(dayHistory, previousDayHistory, place);

        while (!GUIKitchen.Me.daySummary.Accepted)
            yield return null;

        CS.DailyQuests.DailyQuestsManager.Me.ClearQuests(true);

        // The milestone is granted when no fractured objects are left.
        if (StandsManager.Me.FracturedObjects.Count == 0)
        {
            PlayerStats.Me.AchieveMilestone(PlayerStats.Milestones.DirtyKitchenAtEndDay);
        }



        // Additional check for Sanbox / Advanced mode
        KitchenInput.Me.PlayerMovementEnabled = false;
        PhotoModeEffects.Me.BlockPhotomode = true;


        // Showing the player that his fame exam is will take place tomorrow
        if (PlayerStats.Me.jurorToAppear)
        {
            EventsManager.Me.CreateIntercomCustomEvent("EVENT_FAME_EXAM_TOMORROW", Intercom.Speaker.Manager, Intercom.Attitude.Neutral);

            yield return new WaitForSeconds(0.5f);
            // Waits for the intercom queue and its display both to finish before fading.
            while (GUIKitchen.Me.intercom.HasSomethingToShow || GUIKitchen.Me.intercom.ShowsAnything)
                yield return null;
        }


        // Muting audio
        MasterAudio.MuteEverything();
        MusicMenager.Me.InstantMute(MusicMenager.MusicMode.Radio);

        // Move camera - ball - raising BG - with animations
        bool fadeFinished = false;

        // Each wait below is polled each frame through a flag set in a callback; a callback that
        // never fires would stall the day end.
        GUIKitchen.Me.FadeController.FadeIn(() =>
        {
            fadeFinished = true;
        }, 0.75f);


        while (!fadeFinished)
            yield return null;


        bool end = false;
        // ToggleBG returns a DOTween tween; OnComplete signals the end of the background raise.
        var bgAnimation = GUIKitchen.Me.FadeController.ToggleBG(true).OnComplete(() => end = true);

        while (!end)
            yield return null;
        

        // Call Experience Flow
        GUIKitchen.Me.experienceController.ShowFlow();

        while (!GUIKitchen.Me.experienceController.Ended)
            yield return null;


        // Ending day...
        GUIKitchen.Me.dayend.ShowDayEnd();


        // Simulating next day -events

        // Stop all red timers
        KitchenTimer[] allTimers = GameObject.FindObjectsOfType<KitchenTimer>();
        // Timers are silenced so no ringing carries over into the next day.
        foreach (KitchenTimer timer in allTimers)
        {
            timer.EndRinging();
        }

        InfiniteProduct[] inifiniteProducts = GameObject.FindObjectsOfType<InfiniteProduct>();
        foreach (InfiniteProduct infProduct in inifiniteProducts)
        {
            // Only used-up infinite products are removed.
            if (infProduct.Quantity <= 0)
            {
                ActionsManager.Me.Remove(infProduct);
            }
        }

        // Resett all switches to 0 that have boolean to do it
        Switch[] switches = GameObject.FindObjectsOfType<Switch>();
        foreach (Switch _switch in switches)
        {
            if (_switch.setModeToZeroOnNextDay)
            {
                _switch.Mode = 0;
            }
        }
        
        // Stop the microwave if is turned on
        var microwave = GameObject.FindObjectOfType<MicrowaveStand>();
        // Both may be missing from the scene, hence the null checks.
        if (microwave != null)
        {
            microwave.Stop();
        }

        // Move phone back to the base if it is during call or not on the base
        var phone = GameObject.FindObjectOfType<PhoneBase>();
        if (phone != null)
        {
            phone.MovePhoneToBaseInstantly();
        }

        // The wand is made only when the perk is unlocked.
        if(SkillSystem.GetPerk<FairyTouch>().IsUnlock)
        {
            SkillSystem.GetPerk<FairyTouch>().CreateMagicWand();
        }

        // spawn box myself if box spawner is there but no box
        BoxOfStuffSpawner.me.EnsureBoxIsInScene();

        // The scene changes above are made while the day end screen is still covering the view.
        while (GUIKitchen.Me.dayend.IsShowing)
            yield return null;

        // Move player to starting position if no active movable, otherwise let player move it
        if (Player.Me.ActiveMovable != null)
        {
            // lets move it without collisions
            bool isKinematic = Player.Me.ActiveMovable.PhysicsController.MoveRigidbody.isKinematic;
            // Kinematic during the jump so the held body is moved to the hand without physics
            // pushing it, then the old value is put back.
            Player.Me.ActiveMovable.PhysicsController.MoveRigidbody.isKinematic = true;
            Joint joint = Player.Me.ActiveMovable.gameObject.GetComponent<Joint>();
            Player.Me.transform.position = Player.Me.playerDefaultPosition.position;
            // again there may be an issue since this implementation detail may change, in such case
            // just move active movable transform here
            Player.Me.ActiveMovable.gameObject.transform.position = Player.Me.rightHand.position;
            // very heavy hack, I know
            Player.Me.ActiveMovable.PhysicsController.MoveRigidbody.isKinematic = isKinematic;
        }
        else
            Player.Me.transform.position = Player.Me.playerDefaultPosition.position;

        
        

        // Event state moves to the next day before the callback and save, so both see the new day.
        EventsManager.Me.NextDay();

        // Raise external callback
        if (null != onEnd)
            onEnd();
       
        // Save the game in default save file
        SaveLoadManager.Me.QuickSave();


        // Hidden only after saving, so the save runs while the screen is still covered.
        GUIKitchen.Me.dayend.HideDayEnd();


        // Move camera back to the kitchen view
        end = false;
        // Reverses the background raise; the same flag is reused for the next wait.
        bgAnimation = GUIKitchen.Me.FadeController.ToggleBG(false).OnComplete(() => end = true);


        while (!end)
            yield return null;


        // Force fade-out the screen
        fadeFinished = false;
        GUIKitchen.Me.FadeController.FadeOut(() => fadeFinished = true, 0.75f);

        while (!fadeFinished)
            yield return null;


        // Unmuting audio
        KitchenInput.Me.PlayerMovementEnabled = true;
        // Audio comes back only after the fade has ended.
        MusicMenager.Me.InstantUnmute(MusicMenager.MusicMode.Radio);
        MasterAudio.UnmuteEverything();

        // Unlock photomode
        PhotoModeEffects.Me.BlockPhotomode = false;


        // Unblock the player
        KitchenInput.Me.EnableClick();

        // Allow RecipesManager to spawn new recipes
        RecipesManager.Me.active = true;

        // Disable the blocking after next day
        RecipesManager.Me.disallowRecipeTrigger = false;

        // hack, there should be a better system here but whatever, just
        // refresh all gui windows
        ScreenGUI.Me.RefreshOpened();

        // Cleared last, so a new NextDay is refused until every step above has run.
        GUIKitchen.Me.BlockPauseMenu(false);
        DuringNextDayCoroutine = false;
    }


    /// <summary>
    /// Loads the kitchen level
    /// </summary>
    private IEnumerator LoadKitchenScene(Action onComplete, Action<float> onProgress = null)
    {
        // A one-second wait lets the menu music fall before it is muted.
        MusicMenager.Me.DecreaseMenuMusic();
        yield return new WaitForSeconds(1);
        MusicMenager.Me.StopAllCoroutines();
        MusicMenager.Me.InstantMute(MusicMenager.MusicMode.MainMenu);
        // Single mode unloads every other open scene, which is why static registries are cleared
        // first.
        AsyncOperation asyncOp = SceneManager.LoadSceneAsync(KITCHEN_SCENE_INDEX, LoadSceneMode.Single);
        // Progress from Unity stops at 0.9 until activation, so onProgress never sees 1.
        while (!asyncOp.isDone)
        {
            if (null != onProgress)
                onProgress(asyncOp.progress);

            yield return null;
        }

        // Runs on the first frame after isDone.
        if (null != onComplete)
            onComplete();
    }
}
