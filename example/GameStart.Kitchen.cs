// The kitchen's working places for the kitchen jobs (pick, portions, cutting, utensils, the checkout plate,
// trash, doors, knives, magnets, the timer): stands as the kitchen scene holds them and the starting movables
// the first-play tutorial shows once skipped. The player starts at the origin facing +z: the counter is in
// front, the side table to the left, the trash, the right table and the knife table to the right, the fridge
// behind.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static partial class GameStart
    {
        /// <summary>The counter in front of the player's start: its top (y 0.9) takes what is put down.</summary>
        public static TableSpawnPoint Counter;
        /// <summary>The side table to the left (its top at y 0.9, x -1.6).</summary>
        public static TableSpawnPoint SideTable;
        /// <summary>On the counter: a plate, the cutting board, a knife and a crate of tomatoes (a product
        /// source: each click takes one, paid).</summary>
        public static Container Plate, Board;
        public static KnifeBetter Knife;
        public static Product Tomatoes;
        /// <summary>On the side table: the fork (tongs), the spatula, a checkout plate, the kitchen timer and a
        /// fridge magnet.</summary>
        public static Fork Fork;
        public static SpatulaController Spatula;
        /// <summary>The hand blender, standing on the side table (its pivot at its top, the blades 0.28 below).</summary>
        public static Blender HandBlender;
        public static Container CheckoutPlate;
        public static KitchenTimer Timer;
        public static DummyMovable Magnet;
        public static TrashSpawnPoint Trash;
        public static KnifeBlockStand KnifeBlock;
        public static WhetstoneStand Whetstone;
        /// <summary>The fridge: its door (with the magnet board on it), a drawer behind it and the steaks on
        /// its shelf.</summary>
        public static Refrigerator Fridge;
        public static Door FridgeDoor;
        public static Drawer FridgeDrawer;
        public static MagneticSurface MagnetBoard;
        public static Product Steaks;
        /// <summary>The dart board's 20 field and its start button.</summary>
        public static DartsShieldCollider DartField;
        public static DartsShieldButton DartStart;
        /// <summary>A sticky tip note on the wall right of the dart board.</summary>
        public static GUITrickNote TrickNote;

        static void BuildKitchen(GameObject kitchen, GameObject gui)
        {
            BuildHoverParts(gui.GetComponent<GUIKitchen>().hoverWindow);
            // The world-space markers (the kitchen timer's) and the timer's dial window.
            if (gui.GetComponentInChildren<EnviroGUI>(true) == null)
            {
                var enviro = Win<EnviroGUI>("EnviroGUI", gui, new { screenshotMode = UI<GUIFader>("ScreenshotMode", gui) });
                Set(enviro, new { TimerUI = Win<GUITimer>("TimerUI", enviro.gameObject, active: false) });
                // Each marker template's button calls its marker's Click, a listener set in the editor that the copies keep.
                foreach (var template in new[] { "timerMarkerTemplate", "orderMarkerTemplate", "workerMarkerTemplate" })
                {
                    var marker = (EGUIMarker)FindField(typeof(EnviroGUI), template).GetValue(enviro);
                    UnityEditor.Events.UnityEventTools.AddPersistentListener(((UnityEngine.UI.Button)FindField(typeof(EGUIMarker), "button").GetValue(marker)).onClick, marker.Click);
                }
            }

            Counter = Table("Counter", kitchen, new Vector3(0f, 0f, 1f), new Vector3(2f, 0.9f, 0.8f));
            SideTable = Table("SideTable", kitchen, new Vector3(-1.6f, 0f, 0f), new Vector3(0.8f, 0.9f, 2f));
            Table("RightTable", kitchen, new Vector3(1.6f, 0f, 1f), new Vector3(0.8f, 0.9f, 0.8f));
            var knifeTable = Table("KnifeTable", kitchen, new Vector3(1.6f, 0f, -1f), new Vector3(0.8f, 0.9f, 0.8f));

            // The trash bin beside the right table.
            var bin = Obj("Trash", kitchen);
            bin.transform.localPosition = new Vector3(1.6f, 0f, 0f);
            bin.layer = LayerMask.NameToLayer("Clickable");
            Add<BoxCollider>(bin, new { size = new Vector3(0.4f, 0.6f, 0.4f), center = new Vector3(0f, 0.3f, 0f) });
            Add<MovableAnimationController>(bin);
            Trash = Add<TrashSpawnPoint>(bin);

            // The knife block (two slots) and the whetstone (one) on the table behind the trash.
            KnifeBlock = Add<KnifeBlockStand>(Box("KnifeBlock", knifeTable.gameObject, new Vector3(-0.2f, 0f, 0f), new Vector3(0.12f, 0.2f, 0.1f)));
            for (int i = 0; i < 2; i++)
                Slot("Slot" + i, KnifeBlock.gameObject, new Vector3(-0.03f + 0.06f * i, 0.2f, 0f), MovableDestination.Tools);
            Whetstone = Add<WhetstoneStand>(Box("Whetstone", knifeTable.gameObject, new Vector3(0.2f, 0f, 0f), new Vector3(0.2f, 0.05f, 0.08f)));
            var stone = Slot("Stone", Whetstone.gameObject, new Vector3(0f, 0.05f, 0f), MovableDestination.Tools);
            Add<BoxCollider>(stone.gameObject, new { size = new Vector3(0.2f, 0.01f, 0.08f), center = new Vector3(0f, -0.005f, 0f) });

            BuildFridge(kitchen);
            BuildDartBoard(kitchen);
            // A sticky tip note on the wall right of the dart board.
            var note = Box("TrickNote", kitchen, new Vector3(-2.5f, 1.4f, 0.3f), new Vector3(0.01f, 0.1f, 0.1f));
            TrickNote = Add<GUITrickNote>(note, new { trick_id = "trick_sharp_knives" });

            // The starting movables: shown when the first-play tutorial is skipped (or ends).
            var movables = kitchen.transform.Find("Movables").gameObject;
            // (The boot scene holds the same stands; the bundles are loaded once it has booted.)
            if (AssetBundleManager.Me == null || !AssetBundleManager.Me.BundlesLoaded)
                return;
            Plate = Place<Container>(AssetBundleType.CONTAINERS, 51, movables, new Vector3(-0.7f, 0.9f, 1f));
            Board = Place<Container>(AssetBundleType.CONTAINERS, 55, movables, new Vector3(0f, 0.9f, 1f));
            Knife = Place<KnifeBetter>(AssetBundleType.TOOLS, 21, movables, new Vector3(0.4f, 0.9f, 1f));
            Fork = Place<Fork>(AssetBundleType.TOOLS, 22, movables, new Vector3(-1.6f, 0.9f, -0.6f));
            Spatula = Place<SpatulaController>(AssetBundleType.TOOLS, 23, movables, new Vector3(-1.6f, 0.9f, -0.3f));
            HandBlender = Place<Blender>(AssetBundleType.TOOLS, 25, movables, new Vector3(-1.6f, 1.2f, -0.85f));
            CheckoutPlate = Place<Container>(AssetBundleType.CHECKOUT, 201, movables, new Vector3(-1.6f, 0.9f, 0.1f));
            Timer = Place<KitchenTimer>(AssetBundleType.DUMMY, 31, movables, new Vector3(-1.6f, 0.9f, 0.5f));
            Magnet = Place<DummyMovable>(AssetBundleType.DUMMY, 30, movables, new Vector3(-1.6f, 0.93f, 0.8f));
            Tomatoes = Source(100, kitchen, new Vector3(0.8f, 0.9f, 1f));
            Steaks = Source(120, Fridge.gameObject, new Vector3(0f, 1.0f, -1.6f));
        }

        // The game's own parts of the hover info panels: the product panel's header (name, heat bars), thermal state
        // (a colour per temperature range: cold, cool, warm, hot; an icon per way of cooking, coloured cooking,
        // done, burnt) and price; the stack panel's price; the tool panel's key hint.
        static void BuildHoverParts(GUIHoverWindow hover)
        {
            var product = (GUIHoverProduct)FindField(typeof(GUIHoverWindow), "productWindow").GetValue(hover);
            var header = Win<GUIHoverProductHeader>("Header", product.gameObject);
            Set(header, new { tmpName = Win<TMPPack>("Name", header.gameObject) });
            var thermal = Win<GUIHoverProductThermalState>("Thermal", product.gameObject, new
            {
                temperatureColors = new[] { new Color(0.3f, 0.5f, 1f), new Color(0.6f, 0.85f, 1f), new Color(1f, 0.7f, 0.2f), new Color(1f, 0.25f, 0.1f) },
                goodnessColors = new[] { new Color(0.3f, 0.8f, 0.3f), new Color(1f, 0.8f, 0.2f), new Color(0.15f, 0.1f, 0.1f) },
            });
            var ways = ((GoodnesType[])System.Enum.GetValues(typeof(GoodnesType))).Where(t => t != GoodnesType.THERMAL).ToList();
            Set(thermal, new { goodnessOrder = ways, iconsOrder = ways.Select(t => UI<UnityEngine.UI.Image>(t.ToString(), thermal.gameObject, active: false)).ToList() });
            Set(product, new { header, thermal, price = Win<GUIPriceLabel>("Price", product.gameObject) });
            var stack = (GUIHoverInfoStack)FindField(typeof(GUIHoverWindow), "stackWindow").GetValue(hover);
            Set(stack, new { price = Win<GUIPriceLabel>("Price", stack.gameObject) });
            var tool = (GUIHoverTool)FindField(typeof(GUIHoverWindow), "toolWindow").GetValue(hover);
            var hint = UI("ToolTutorial", tool.gameObject, active: false);
            Set(tool, new { toolTutorial = Add<GUITutorialLabel>(hint, new { labelText = UI<AutoLocalizedText>("Text", hint) }) });
            Wire(tool.toolTutorial);
        }

        // The fridge behind the player, its front towards +z: a door hinged at its left edge, the magnet board
        // on the door, a drawer inside and the blocker that keeps hands off the shelves while the door is shut.
        static void BuildFridge(GameObject kitchen)
        {
            var fridge = Obj("Fridge", kitchen);
            fridge.transform.localPosition = new Vector3(0f, 0f, -1.6f);
            // Its body, open at the front (the door shuts it): 5 cm walls around the shelves, so what is inside is in reach.
            foreach (var (size, center) in new[] { (new Vector3(0.8f, 1.8f, 0.05f), new Vector3(0f, 0.9f, -0.325f)), (new Vector3(0.05f, 1.8f, 0.7f), new Vector3(-0.375f, 0.9f, 0f)),
                (new Vector3(0.05f, 1.8f, 0.7f), new Vector3(0.375f, 0.9f, 0f)), (new Vector3(0.8f, 0.05f, 0.7f), new Vector3(0f, 1.775f, 0f)), (new Vector3(0.8f, 0.05f, 0.7f), new Vector3(0f, 0.025f, 0f)) })
                Set(fridge.AddComponent<BoxCollider>(), new { size, center });
            // Its condition (the doors and hits wear it; a repair company mends it).
            var condition = Add<DestructibleBase>(fridge, new { MaxHP = 1000f, currentHP = 1000f, ID = 401 });
            var hinges = Add<HingeDestructable>(fridge, new { ID = 401, destructibleBase = condition });
            RepairableBody(fridge, condition, hinges);
            var blocker = Obj("DoorBlocker", fridge);
            blocker.layer = LayerMask.NameToLayer("Clickable");
            Fridge = Add<Refrigerator>(fridge, new { _doorInputBlocker = Add<BoxCollider>(blocker, new { size = new Vector3(0.78f, 1.7f, 0.02f), center = new Vector3(0f, 0.9f, 0.34f) }) });

            var door = Obj("Door", fridge);
            door.transform.localPosition = new Vector3(-0.4f, 0f, 0.37f);
            door.layer = LayerMask.NameToLayer("Clickable");
            Add<BoxCollider>(door, new { size = new Vector3(0.8f, 1.8f, 0.04f), center = new Vector3(0.4f, 0.9f, 0f) });
            FridgeDoor = Add<Door>(door, new { id = 1201, modeCount = 1, maxValue = 1f, tweenTo = new Vector3(0f, -100f, 0f) });
            var board = Obj("MagnetBoard", door);
            board.transform.localPosition = new Vector3(0.4f, 1.3f, 0.05f);
            Add<BoxCollider>(board, new { size = new Vector3(0.6f, 0.6f, 0.1f), isTrigger = true });
            MagnetBoard = Add<MagneticSurface>(board);

            var drawer = Obj("Drawer", fridge);
            drawer.transform.localPosition = new Vector3(0f, 0.3f, 0.1f);
            drawer.layer = LayerMask.NameToLayer("Clickable");
            Add<BoxCollider>(drawer, new { size = new Vector3(0.7f, 0.25f, 0.45f) });
            Add<Rigidbody>(drawer, new { isKinematic = true });
            var keepOut = Obj("PlayerBlock", drawer);
            keepOut.SetActive(false);
            FridgeDrawer = Add<Drawer>(drawer, new
            {
                id = 1202,
                modeCount = 1,
                maxValue = 1f,
                _distance = 0.3f,
                _duration = 0.3f,
                _playerBlockCollider = keepOut,
            });
        }

        // The dart board on the wall left of the counter (facing +x): the 20 field and the start button.
        static void BuildDartBoard(GameObject kitchen)
        {
            var shield = kitchen.GetComponentInChildren<DartsShield>(true).gameObject;
            var field = Obj("Field20", shield);
            field.transform.position = new Vector3(-2.5f, 1.6f, 1f);
            field.tag = "DartShield";
            Add<BoxCollider>(field, new { size = new Vector3(0.02f, 0.4f, 0.4f) });
            DartField = Add<DartsShieldCollider>(field, new { points = 20 });
            var button = Obj("StartButton", shield);
            button.transform.position = new Vector3(-2.5f, 1.2f, 1f);
            button.layer = LayerMask.NameToLayer("Clickable");
            Add<BoxCollider>(button, new { size = new Vector3(0.05f, 0.05f, 0.05f) });
            DartStart = Add<DartsShieldButton>(button, new { ActualButtonType = DartsShieldButton.ButtonTypes.Start_Game });
        }

        // A table: its top is a spawn point that takes what is put anywhere on it (where the player looks).
        static TableSpawnPoint Table(string name, GameObject parent, Vector3 position, Vector3 size)
        {
            var top = Obj(name, parent);
            top.transform.localPosition = position + Vector3.up * size.y;
            top.layer = LayerMask.NameToLayer("Clickable");
            Add<BoxCollider>(top, new { size, center = new Vector3(0f, -size.y / 2f, 0f) });
            return Add<TableSpawnPoint>(top);
        }

        // A clickable block standing on its parent at `position`.
        static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 size)
        {
            var go = Obj(name, parent);
            go.transform.localPosition = position;
            go.layer = LayerMask.NameToLayer("Clickable");
            Add<BoxCollider>(go, new { size, center = new Vector3(0f, size.y / 2f, 0f) });
            return go;
        }

        // A spawn point of a stand that takes movables of one kind.
        static SpawnPoint Slot(string name, GameObject stand, Vector3 position, MovableDestination takes)
        {
            var go = Obj(name, stand);
            go.transform.localPosition = position;
            go.layer = LayerMask.NameToLayer("Clickable");
            return Add<SpawnPoint>(go, new { movableDestinations = new List<MovableDestination> { takes } });
        }

        // A product source of the scene (a crate or a shelf's stock): the game's product template of the id,
        // its group set by the scene's setter (which hides it while the product is locked).
        static Product Source(int id, GameObject parent, Vector3 position)
        {
            var template = ProductsManager.Me.GetProductTemplate(id);
            var group = Resources.LoadAll<ProductGroup>("Products");
            // Made under the scene's (still inactive) root, so it wakes with the scene, its group set.
            var product = Object.Instantiate(template.gameObject, parent.transform).GetComponent<Product>();
            product.transform.position = position;
            var setter = product.gameObject.AddComponent<ProductGroupSetter>();
            setter.groupToSet = System.Array.Find(group, g => g.id == id);
            return product;
        }

        // A movable of the game's bundles lying in the scene, made as a saved one is loaded (ContainerSave,
        // MovableSave, DummySave).
        static T Place<T>(AssetBundleType bundle, int id, GameObject parent, Vector3 position) where T : Component
        {
            IMovable made;
            if (bundle == AssetBundleType.CONTAINERS || bundle == AssetBundleType.CHECKOUT)
            {
                var container = StandsManager.Me.CreateContainer(id, position, Quaternion.identity, false, bundle == AssetBundleType.CHECKOUT);
                container.OnCreate(null);
                made = container;
            }
            else if (bundle == AssetBundleType.TOOLS)
            {
                var tool = ToolsManager.Me.CreateTool(id, position, Quaternion.identity, false);
                tool.OnCreate(null);
                made = (IMovable)tool;
            }
            else
                made = ToolsManager.Me.CreateAsset(id, position, Quaternion.identity, bundle);
            made.gameObject.transform.SetParent(parent.transform, true);
            return made.gameObject.GetComponent<T>();
        }
    }
}
