// The settings' and the platform's part of the scene: the settings window's tabs (controls, audio with the
// radio stations and the own-music folder, video quality), the languages and their fonts, the pad's rumble, the
// cursor icons, the analytics services, the kitchen radio, the photo modes and the darts board's buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameStart
    {
        /// <summary>The event darts booth's scene; nothing in the game loads it (the event's build starts with it).</summary>
        public const int BellatixScene = 2;

        static void BuildSettings(GameObject managers, GameObject kitchen, GameObject gui)
        {
            var kitchenGui = gui.GetComponent<GUIKitchen>();
            BuildSettingsWindow(kitchenGui.settings);

            // The languages of the settings' list (the localization table's columns) and their fonts.
            Set(managers.GetComponentInChildren<LanguageManager>(true), new
            {
                supportedLanguages = new List<Language>
                {
                    new Language { ID = 0, CommonName = "English", NativeName = "English", SteamName = "english", SystemName = SystemLanguage.English },
                    new Language { ID = 1, CommonName = "Polish", NativeName = "Polski", SteamName = "polish", SystemName = SystemLanguage.Polish },
                },
            });
            Add<FontsManager>(Obj("FontsManager", managers), new
            {
                defaultSans = Fonts("Sans"),
                defaultSerif = Fonts("Serif"),
                fontsPerLanguage = new List<FontPack>
                {
                    new FontPack { Language = "English", sansFont = Fonts("Sans"), serifFont = Fonts("Serif") },
                    new FontPack { Language = "Polish", sansFont = Fonts("SansLatinExt"), serifFont = Fonts("SerifLatinExt") },
                },
            });

            // The pad's rumble goes through the input's own component; both analytics services are on.
            Add<ForceFeedback>(managers.GetComponentInChildren<KitchenInput>(true).gameObject);
            Set(managers.GetComponentInChildren<AnalyticsManager>(true), new { UnityAnalyticsActive = true, DeltaDNAActive = true });

            // One icon under the crosshair per cursor kind.
            foreach (CustomCursor cursor in Enum.GetValues(typeof(CustomCursor)))
                UI<Image>("Frame", UI<CustomCursorDisplay>(cursor.ToString(), kitchenGui.customCursors.gameObject, new { cursorType = cursor }).gameObject);

            // The notebook's desk stands beside the radio; a click on it opens the notebook.
            var desk = kitchen.GetComponentInChildren<ScreenGUITrigger>(true).gameObject;
            desk.transform.localPosition = new Vector3(-3f, 0f, 1f);
            desk.layer = LayerMask.NameToLayer("Clickable");
            Set(desk.GetComponent<BoxCollider>(), new { size = new Vector3(0.8f, 0.9f, 0.6f), center = new Vector3(0f, 0.45f, 0f) });
            BuildRadio(kitchen);
            // The helicopter crosses the sky over the restaurant.
            var ambient = managers.GetComponentInChildren<AmbientManager>(true);
            ambient.StartHeliPoint.position = new Vector3(-80f, 60f, -40f);
            ambient.EndHeliPoint.position = new Vector3(80f, 60f, 40f);
            BuildPhotoModes(managers, kitchen, gui);

            // The dart board counts its games; its mode button (501 or "0+") sits beside the start button.
            var shield = kitchen.GetComponentInChildren<DartsShield>(true);
            Set(shield, new { gameActive = true });
            var change = Obj("ModeButton", shield.gameObject);
            change.transform.position = new Vector3(-2.5f, 1.2f, 0.85f);
            change.layer = LayerMask.NameToLayer("Clickable");
            Add<BoxCollider>(change, new { size = new Vector3(0.05f, 0.05f, 0.05f) });
            Add<DartsShieldButton>(change, new { ActualButtonType = DartsShieldButton.ButtonTypes.Change_Game });
        }

        // A part a window's field names.
        static T Control<T>(Component window, string field) where T : Component => (T)FindField(window.GetType(), field).GetValue(window);

        static FontCollection Fonts(string family) => new FontCollection
        {
            regular = Resources.Load<Font>("Fonts/" + family + "-Regular"),
            bold = Resources.Load<Font>("Fonts/" + family + "-Bold"),
            sizeMultiplier = 1f,
        };

        // The settings window's three tabs (Update cycles them on the pad's bumpers), its save and close buttons.
        static void BuildSettingsWindow(GUISettings settings)
        {
            var window = settings.gameObject;
            var stylesheet = window.GetComponentInChildren<GUISettingsStylesheet>(true);
            // The mouse speed runs to 3 (above 1 its label shows the square), the text speed from half to twice.
            Set(Control<Slider>(settings, "mouseSlider"), new { minValue = 0.1f, maxValue = 3f });
            Set(Control<Slider>(settings, "textSpeedSlider"), new { minValue = 0.5f, maxValue = 2f });
            Set(stylesheet, new { normalTextColor = Color.white, errorTextColor = Color.red, normalBarColor = Color.gray, highlightedColor = Color.yellow });
            var tabs = new[] { "Game", "Audio", "Video" }.Select((name, i) => new GUISettings.SettingsTab
            {
                switcherToEnable = UI<SelectedDeselectedSpriteSwitcher>("Tab" + name, window),
                content = UI(name, window, active: i == 0),
            }).ToArray();
            UI<AutoLocalizedText>("Title", window, new { stringID = "settings_title", GlobalFontType = FontType.Sans });
            Control<Button>(settings, "restoreHintorialButton").onClick.AddListener(settings.RestoreHintorial);
            Control<Button>(settings, "restoreNotesButton").onClick.AddListener(settings.RestoreNotes);
            Button("SaveSettings", window, settings.Save);
            Button("CloseSettings", window, settings.Hide);
            for (int i = 0; i < tabs.Length; i++)
            {
                int tab = i;
                tabs[i].switcherToEnable.gameObject.AddComponent<Button>().onClick.AddListener(() => settings.ShowTab(tab));
            }
            tabs[0].objectToSelect = Control<Slider>(settings, "mouseSlider").gameObject;
            var audio = tabs[1].content;
            tabs[1].objectToSelect = Control<Slider>(Control<GUIAudioSettings>(settings, "audioSettings"), "soundsSlider").gameObject;

            // The language list.
            var languages = Control<Dropdown>(settings, "languageDropdown");
            Add<GUISettingsLanguageControl>(languages.gameObject, new { dropdown = languages });

            // The internet radio's stations: one row (address and name) per station.
            var stations = Win<GUIOptionsRadioInternet>("RadioStations", audio);
            var cell = Win<GUIOptionsInternetStreamCell>("StreamCell", templates);
            foreach (var field in new[] { cell.Link, cell.OwnName })
            {
                field.textComponent = UI<Text>("Text", field.gameObject);
                field.placeholder = UI<Text>("Placeholder", field.gameObject);
            }
            // A station's delete button: a listener set in the editor, so each station's row keeps it, pointed at that row.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(UI<Button>("Delete", cell.gameObject).onClick, cell.Delete);
            // Its drag handle: dragged up or down, the row moves in the list (the trigger's entries set in the editor too).
            var handle = UI("DragHandle", cell.gameObject);
            Trigger(handle, EventTriggerType.BeginDrag, cell.DragStart);
            Trigger(handle, EventTriggerType.Drag, cell.OnDrag);
            Trigger(handle, EventTriggerType.EndDrag, cell.DragEnd);
            Set(stations, new { StreamCell = cell, CellSeparator = UI("CellSeparator", templates) });
            Button("AddStation", stations.gameObject, stations.AddStream);
            stations.SaveButton.onClick.AddListener(stations.Save);

            // The own-music folder: its path field, the error mark of a folder that isn't there.
            var ownMusic = Win<GUIOptionsOwnMusic>("OwnMusic", audio, new { stylesheet });
            ownMusic.PathWindow.textComponent = UI<Text>("Text", ownMusic.PathWindow.gameObject);
            Button("DefaultMusicFolder", ownMusic.gameObject, ownMusic.ReturnToDefault);
            Button("SelectFolder", ownMusic.gameObject, ownMusic.SelectFolder);
            Set(settings, new { settingsTabs = tabs, radioStations = stations, mp3Music = ownMusic });

            // Video: the preset (in QualityPresetType's order, Custom last) and one switcher per setting, as the
            // presets' tooltips number them.
            var video = tabs[2].content;
            var videoSettings = Add<GUISettingsVideo>(video, new
            {
                videoSettingsTypeSwitcher = Arrows("Preset", video, stylesheet, "quality_verylow", "quality_low", "quality_medium", "quality_high", "quality_custom"),
                antialiasingSwitcher = Arrows("Antialiasing", video, stylesheet, "settings_off", "quality_quality", "quality_extreme"),
                ambientOcclusionSwitcher = Arrows("AmbientOcclusion", video, stylesheet, "quality_downsampled", "quality_medium", "quality_high"),
                reflectionsSwitcher = Arrows("Reflections", video, stylesheet, "settings_off", "quality_low", "quality_high"),
                bloomSwitcher = Arrows("Bloom", video, stylesheet, "settings_off", "settings_on"),
                anisoSwitcher = Arrows("Anisotropic", video, stylesheet, "settings_off", "quality_per_texture", "settings_on"),
                shadowsSwitcher = Arrows("Shadows", video, stylesheet, "quality_low", "quality_medium", "quality_high", "quality_ultra"),
                particlesSwitcher = Arrows("Effects", video, stylesheet, "quality_low", "quality_medium", "quality_high"),
                resolutionSwitcher = Arrows("Resolution", video, stylesheet),
                fullscreenSwitcher = Arrows("Fullscreen", video, stylesheet, "settings_off", "settings_on"),
                glassQualitySwitcher = Arrows("Glass", video, stylesheet, "quality_low", "quality_high"),
                defaultMonitorSwitchers = Arrows("Monitor", video, stylesheet, "Display 1"),
                settingsChangedText = UI("SettingsChanged", video, active: false),
            });
            Control<GUISettingsArrows>(videoSettings, "resolutionSwitcher").AvaiableResolutions = true;
            Add<GUISettingsArrowsDefaultMonitorAddon>(Control<GUISettingsArrows>(videoSettings, "defaultMonitorSwitchers").gameObject);
            tabs[2].objectToSelect = Control<GUISettingsArrows>(videoSettings, "videoSettingsTypeSwitcher").gameObject;
        }

        // The kitchen radio on its shelf beside the counter: the built-in station's tracks, the player's internet
        // stations (a file in the data folder) and own-music folder, and the player of that music.
        static void BuildRadio(GameObject kitchen)
        {
            var radio = kitchen.GetComponentInChildren<Radio>(true);
            radio.transform.localPosition = new Vector3(-1.6f, 1.2f, 1.2f);
            radio.gameObject.layer = LayerMask.NameToLayer("Clickable");
            Add<BoxCollider>(radio.gameObject, new { size = new Vector3(0.3f, 0.2f, 0.15f) });
            Add<RadioInternetMenager>(radio.gameObject);
            Add<RadioOwnMusicMenager>(radio.gameObject);
            Add<RadioMP3Player>(radio.gameObject);
            Set(radio, new { stationTracks = Enumerable.Range(1, 3).Select(i => Resources.Load<AudioClip>("Music/Station" + i)).ToList() });
        }

        // Photo mode (the key frees a camera that flies over the kitchen; a shot is kept as a picture file) and the
        // checkout's photo mode, which orbits the plate on the pass.
        static void BuildPhotoModes(GameObject managers, GameObject kitchen, GameObject gui)
        {
            // The colour filters, frames and logos to choose from; an empty entry first is "none".
            Set(managers.GetComponentInChildren<PhotoModeEffects>(true), new
            {
                luts = new List<Texture2D> { Resources.Load<Texture2D>("Luts/Warm"), Resources.Load<Texture2D>("Luts/Noir") },
                frames = new List<Sprite> { null, Resources.Load<Sprite>("PhotoMode/Frame1") },
                logos = new List<Sprite> { null, Resources.Load<Sprite>("PhotoMode/Logo1") },
            });
            var rig = Obj("PhotoModeCamera", kitchen);
            Add<PhotoModeCamera>(rig, new { mySphereColl = Add<SphereCollider>(rig, new { radius = 0.2f, isTrigger = true }), cameraSensitivity = 90f, climbSpeed = 4f, normalMoveSpeed = 10f, slideMult = 1f });
            var kitchenGui = gui.GetComponent<GUIKitchen>();
            var photoMode = kitchenGui.photoMode;
            // Its panel lies in the overlay that photo mode fades in, off until then.
            photoMode.transform.SetParent(kitchenGui.fadeInPhotoMode.transform, false);
            kitchenGui.fadeInPhotoMode.gameObject.SetActive(false);
            // Its sliders (the filter's strength, the depth of field's range and distance, the camera's field of view and
            // tilt, in degrees) and the arrows through the filters, the depth of field's modes, the frames and the logos.
            Set(photoMode.cameraFov, new { maxValue = 100f, minValue = 20f });
            Set(photoMode.cameraTilt, new { minValue = -45f, maxValue = 45f });
            photoMode.filterBlend.onValueChanged.AddListener(photoMode.SetBlend);
            photoMode.dofRange.onValueChanged.AddListener(photoMode.SetDofRange);
            photoMode.dofDistance.onValueChanged.AddListener(photoMode.SetDofDistance);
            photoMode.cameraFov.onValueChanged.AddListener(photoMode.SetCameraFov);
            photoMode.cameraTilt.onValueChanged.AddListener(photoMode.SetCameraTilt);
            Button("NextFilter", photoMode.gameObject, photoMode.NextFilter);
            Button("PrevFilter", photoMode.gameObject, photoMode.PrevFilter);
            Button("NextDof", photoMode.gameObject, photoMode.NextDof);
            Button("PrevDof", photoMode.gameObject, photoMode.PrevDof);
            Button("NextFrame", photoMode.gameObject, photoMode.NextFrame);
            Button("PrevFrame", photoMode.gameObject, photoMode.PrevFrame);
            Button("NextLogo", photoMode.gameObject, photoMode.NextLogo);
            Button("PrevLogo", photoMode.gameObject, photoMode.PrevLogo);
            Win<GUIPhotoModeScreenshotDialog>("ScreenshotDialog", photoMode.gameObject, active: false);
            var dialog = FindObjectOfType<GUIPhotoModeScreenshotDialog>(photoMode.gameObject);
            Set(photoMode, new { screenshotDialog = dialog });
            Button("SaveScreenshot", dialog.gameObject, dialog.Save);

            var checkout = kitchen.GetComponentInChildren<CheckoutStand>(true);
            var point = Obj("PhotoPoint0", checkout.gameObject);
            point.transform.localPosition = new Vector3(0f, 1f, 0f);
            Set(checkout.PhotoMode, new { cameraPoints = new[] { point.transform } });
            // The tablet's main screen opens the view around the plate.
            var tablet = checkout.Tablet.GUI;
            Button("PhotoMode", tablet.mainScreen, tablet.ShowPhotoMode);
        }

        // The event's darts booth: the kitchen's room with its board and the cook, a start button, the knives
        // handed over one after another (two to practise, five that count), the score screen where a player
        // leaves a name, and the board of the players' scores (read from the players file).
        static void BuildBellatix()
        {
            BuildScene();
            var booth = Obj("Bellatix");
            var screen = UI("Screen", booth);
            Add<Canvas>(screen);
            var board = DartsShield.Me;
            Set(board, new
            {
                BELLATIXCounter = UI<KnifeCounter>("KnifeCounter", screen, new { KnifeIcon = UI("KnifeIcon", templates) }),
                TestInformation = UI("PracticeInfo", screen),
            });
            // Each knife is handed over just before the cook's hand.
            var handOver = Obj("KnifeSpawn", Player.Me.gameObject);
            handOver.transform.localPosition = new Vector3(0.3f, 1.3f, 0.7f);
            var game = Add<BELLATIX.DartsGameMenager>(Obj("DartsGame", booth), new
            {
                dartsShield = board,
                Knifes = new[] { AssetBundleManager.Me.LoadAsset<GameObject>(AssetBundleType.TOOLS, "21") },
                NewKnifeSpawnPoint = handOver.transform,
                StartCamera = Obj("StartCamera", booth),
                EndScreen = UI("EndScreen", screen),
                InMenu = new GameObject[0],
            });
            Button("StartDarts", screen, game.StartGame);
            var end = Win<BELLATIX.EndDartsScreen>("EndDartsScreen", screen);
            Button("SaveScore", (GameObject)FindField(end.GetType(), "panel").GetValue(end), end.SaveScore);
            Add<BELLATIX.PlayersInfo>(UI("Players", screen), new { text = UI<TMPro.TextMeshProUGUI>("Text", screen) });
            booth.SetActive(true);
            // The room is shown (as a game shows the kitchen once loaded): the cook's input is on.
            KitchenSceneSetter.Me.StartCoroutine(KitchenSceneSetter.Me.SetKitchen(true));
        }
    }
}
