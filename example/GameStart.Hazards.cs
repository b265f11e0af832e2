// The kitchen's hazards corner (fire, breaking, repair, stains): a gas stove that wears with use, a corner table with
// a cardboard box, a wooden floor that burns, the sprinklers, the lights and their fuse box, the fire
// extinguisher, the repair phone and what cleans up, as the kitchen scene holds them.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static partial class GameStart
    {
        /// <summary>The gas stove's burner (its top at y 0.9) with its knob.</summary>
        public static HeaterSpawnPoint GasBurner;

        /// <summary>The corner table by the stove (its top at y 0.9).</summary>
        public static TableSpawnPoint CornerTable;

        /// <summary>The floorboards in front of the stove, each with its fire.</summary>
        public static readonly List<BurnPart> Floorboards = new List<BurnPart>();

        /// <summary>The spot on the wall where the repair phone hangs.</summary>
        public static PhoneBase PhoneHolder;

        // Saves find switches and spots by their ids (Tool.id, not 0): the corner's are 3001 and up.
        static void BuildHazards(GameObject managers, GameObject kitchen)
        {
            var corner = Obj("Hazards", kitchen);
            corner.transform.localPosition = new Vector3(-5f, 0f, 1f);
            // Ticks the thermal area checkers of what burns.
            Add<TickTock>(Obj("TickTock", kitchen));

            GasBurner = BuildGasStove(corner, Vector3.zero);
            CornerTable = Table("CornerTable", corner, new Vector3(-1f, 0f, 0f), new Vector3(0.6f, 0.9f, 0.6f));
            Set(CornerTable, new { id = 3001 });
            CornerTable.movableDestinations.Add(MovableDestination.Any);

            // The wooden floor in front of the stove, board by board towards the room.
            Floorboards.Clear();
            for (int i = 0; i < 4; i++)
                Floorboards.Add(Floorboard(corner, new Vector3(0f, 0f, -0.65f - 0.5f * i)));

            BuildFireSafety(corner);
            // The phone on the wall: held, it calls the repair companies (repair mode aims at what is repairable).
            PhoneHolder = Spot<PhoneBase>("PhoneHolder", corner, new Vector3(0.8f, 1.1f, 0f), new Vector3(0.15f, 0.02f, 0.2f), new { id = 3003 });
            PhoneHolder.gameObject.layer = LayerMask.NameToLayer("Clickable");
            Set(managers.GetComponentInChildren<RepairMode>(true), new { repairableMask = (LayerMask)LayerMask.GetMask("Clickable") });
            BuildLights(corner);
            BuildStains(managers, corner);
            BuildMop(corner);

            // The starting movables (shown once the tutorial is skipped): a cardboard box, a gas canister and the
            // sponge on the corner table, the phone on its cradle.
            if (AssetBundleManager.Me == null || !AssetBundleManager.Me.BundlesLoaded)
                return;
            var movables = kitchen.transform.Find("Movables").gameObject;
            var top = CornerTable.transform.position;
            CornerTable.RegisterMovable(Place<BurnPart>(AssetBundleType.DUMMY, 41, movables, top + new Vector3(0.05f, 0f, 0.1f)), false, false);
            CornerTable.RegisterMovable(Place<DummyMovable>(AssetBundleType.DUMMY, 10, movables, top + new Vector3(0f, 0f, -0.2f)), false, false);
            PhoneHolder.RegisterMovable(Place<Phone>(AssetBundleType.DUMMY, 42, movables, PhoneHolder.transform.position), false, false);
            CornerTable.RegisterMovable(Place<Sponge>(AssetBundleType.TOOLS, 24, movables, top + new Vector3(-0.2f, 0.02f, 0f)), false, false);
        }

        /// <summary>The ceiling sprinklers over the corner.</summary>
        public static readonly List<FireSprinkler> Sprinklers = new List<FireSprinkler>();

        /// <summary>The holder of the fire extinguisher, on the wall by the stove.</summary>
        public static ExtinguisherSpawnPoint ExtinguisherHolder;

        // The ceiling sprinklers (turned on by the fire manager when too much of the floor burns) and the
        // extinguisher on its holder (a new one is put there each day when it is missing).
        static void BuildFireSafety(GameObject corner)
        {
            Sprinklers.Clear();
            for (int i = 0; i < 2; i++)
            {
                var sprinkler = Obj("Sprinkler" + i, corner);
                sprinkler.transform.localPosition = new Vector3(0f, 2.8f, -0.5f - i);
                Sprinklers.Add(Add<FireSprinkler>(sprinkler, new { id = i, particles = Add<ParticleSystem>(Obj("Spray", sprinkler)) }));
            }

            // (The boot scene holds the same objects; the holder takes its extinguisher from the bundles, loaded once it
            // has booted.)
            if (AssetBundleManager.Me == null || !AssetBundleManager.Me.BundlesLoaded)
                return;
            var holder = Obj("ExtinguisherHolder", corner);
            holder.layer = LayerMask.NameToLayer("Clickable");
            holder.transform.localPosition = new Vector3(0.8f, 0.3f, 0f);
            Add<BoxCollider>(holder, new { size = new Vector3(0.2f, 0.05f, 0.2f), center = new Vector3(0f, -0.025f, 0f) });
            ExtinguisherHolder = Add<ExtinguisherSpawnPoint>(holder, new { id = 3004 });
            ExtinguisherHolder.spawnPointForSpawn = holder.transform;
            ExtinguisherHolder.movableDestinations.Add(MovableDestination.Movables);
        }

        /// <summary>The corner's ceiling lights on their wall switch.</summary>
        public static LightSwitch CornerLights;

        /// <summary>The fuse box of the corner's lights.</summary>
        public static PowerDestruction FuseBox;

        // The ceiling lights on their wall switch (switched off by the fire manager when the floor burns); a
        // light that glows with the fire on the floor; the fuse box whose hit cuts the power (the lights and
        // what needs power go off).
        static void BuildLights(GameObject corner)
        {
            var wallSwitch = Knob<Switch>("LightSwitch", corner, new Vector3(0.8f, 1.3f, 0.4f), new
            {
                id = 3012,
                type = SwitchType.MODE,
                modeCount = 1,
                startMode = 1,
                dependOnPower = true,
            });
            wallSwitch.gameObject.layer = LayerMask.NameToLayer("Clickable");
            var lamps = new List<Light>();
            for (int i = 0; i < 2; i++)
            {
                var lamp = Obj("CeilingLight" + i, corner);
                lamp.transform.localPosition = new Vector3(0f, 2.7f, -i * 1.2f);
                lamps.Add(Add<Light>(lamp, new { intensity = 1f }));
            }
            // The lamp over the stove hangs loose: strong hits (or a blast) bring it down.
            var hanging = lamps[0].gameObject;
            Add<BoxCollider>(hanging, new { size = new Vector3(0.4f, 0.2f, 0.4f), isTrigger = true });
            Add<Rigidbody>(hanging, new { isKinematic = true });
            Add<LightDestruction>(hanging, new { IdentifcationNumber = 3001, particles = Sparks(hanging), TelevisonToDestroy = new TVDestruction[0], targetSlipDistance = 2.6f });
            CornerLights = Add<LightSwitch>(wallSwitch.gameObject, new { sw = wallSwitch, lightIntensityToChange = lamps, lightChangeTime = 0.2f });

            var glow = Obj("FireGlow", corner);
            glow.transform.localPosition = new Vector3(0f, 0.3f, -1.4f);
            Add<Light>(glow, new { enabled = false });
            Add<FireLight>(glow, new { RangeToSenseFire = 2f, MaxIntensity = 2f });

            var fuses = Obj("FuseBox", corner);
            fuses.transform.localPosition = new Vector3(1.2f, 1.6f, 0.4f);
            FuseBox = Add<PowerDestruction>(fuses, new
            {
                GroupOne = new[] { CornerLights },
                GroupTwo = new LightSwitch[0],
                Smoking = new[] { Obj("Smoke0", fuses), Obj("Smoke1", fuses) },
                IconPlace = fuses.transform,
            });
            foreach (var smoke in FuseBox.Smoking)
                smoke.SetActive(false);
            var cover = Obj("Cover", fuses);
            cover.layer = LayerMask.NameToLayer("Clickable");
            Add<BoxCollider>(cover, new { size = new Vector3(0.3f, 0.4f, 0.1f), isTrigger = true });
            Add<PowerDestructionBox>(cover, new { myID = 0 });
            Add<PowerManager>(Obj("PowerManager", corner), new { DependOnPowerGameObjects = new List<GameObject> { wallSwitch.gameObject } });
        }

        // The gas stove: a burner whose flame (heat: its knob's value times its power) sets fire to what burns.
        static HeaterSpawnPoint BuildGasStove(GameObject parent, Vector3 position)
        {
            var stove = Box("GasStove", parent, position, new Vector3(0.8f, 0.88f, 0.8f));
            Add<WorkStand>(stove, new { id = 301 });
            var knob = Knob<Switch>("Knob", stove, new Vector3(0f, 0.75f, -0.42f), new { id = 3011, type = SwitchType.VALUE, minValue = 0f, maxValue = 1f, modeCount = 1 });
            var flame = Obj("Flame", stove);
            var smoke = Obj("Smoke", stove);
            var burner = Spot<HeaterSpawnPoint>("Burner", stove, new Vector3(0f, 0.9f, 0f), new Vector3(0.3f, 0.02f, 0.3f), new
            {
                id = 3002,
                sw = knob,
                power = 4f,
                flame = Add<ParticleSystem>(flame),
                smoke = Add<ParticleSystem>(smoke),
            });
            var heat = HeatPad("Heat", stove, new Vector3(0f, 0.9f, 0f), new Vector3(0.3f, 0.01f, 0.3f), burner.gameObject, GoodnesType.THERMAL);
            heat.CanSetFire = true;

            // It wears while its burner burns (the knob on) and when hit; worn out it breaks, and a repair company
            // called on the phone mends it (its marker shows the repair's progress).
            var condition = Add<DestructibleBase>(stove, new { MaxHP = 1000f, currentHP = 1000f });
            var wear = Add<ActionDestructable>(stove, new { ID = 301, DamagePerSecond = 20f, Actions = new List<MonoBehaviour> { knob } });
            Set(condition, new { ID = 301 });
            RepairableBody(stove, condition, condition, wear);
            return burner;
        }

        // A body the phone's aim finds (tagged and on the Clickable layer) and a company mends, its marker showing the
        // repair's progress.
        static void RepairableBody(GameObject body, DestructibleBase condition, params DestructibleComponent[] parts)
        {
            body.tag = "Repairable";
            body.layer = LayerMask.NameToLayer("Clickable");
            var marker = Win<EGUIRepairMarker>("RepairMarker", body, new { condition.ID, destructibleBase = condition }, active: false);
            var repairable = Add<Repairable>(body, new { guiRepairMarker = marker, destructibleBase = condition, destructibleComponents = new List<DestructibleComponent>(parts) });
            Set(marker, new { repairable });
        }

        // A floorboard: it chars in the heat and burns (when the floor is of a kind that burns) with a fire whose
        // flames fill the air above it.
        static BurnPart Floorboard(GameObject parent, Vector3 position)
        {
            var board = Obj("Floorboard", parent);
            board.transform.localPosition = position;
            Add<Rigidbody>(board, new { isKinematic = true });
            var mesh = Obj("Mesh", board);
            mesh.transform.localScale = new Vector3(0.5f, 0.02f, 0.5f);
            var filter = Add<MeshFilter>(mesh);
            var renderer = Add<MeshRenderer>(mesh);
            Add<MovablePhysics>(board, new { renderers = new List<Renderer> { renderer } });
            // The air above the board: what heats it heats the board.
            var area = Obj("Area", board);
            area.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            Add<BoxCollider>(area, new { size = new Vector3(0.5f, 1f, 0.5f), isTrigger = true });
            var checker = Add<ThermalAreaChecker>(area);
            var part = Add<BurnPart>(board, new
            {
                dummyId = -1,
                statsID = 901,
                fracturedID = -1,
                myRenderer = renderer,
                meshFilter = filter,
                thermalAreaCheckers = new List<ThermalAreaChecker> { checker },
            });
            Set(checker, new { burnPart = part });

            var fire = Obj("Fire", board);
            fire.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            Add<BoxCollider>(fire, new { size = new Vector3(0.5f, 1f, 0.5f), isTrigger = true });
            Add<Fire>(fire, new { FireType = FireType.FloorObject, BurnableObjectType = BurnableObjectType.Floor, ThermalAreaCheckers = new List<ThermalAreaChecker> { checker } });
            var flames = Obj("Heat", fire);
            flames.transform.localPosition = new Vector3(0f, -0.45f, 0f);
            Add<SphereCollider>(flames, new { radius = 0f, isTrigger = true, enabled = false });
            Add<HeatTrigger>(flames, new { fire = true, CanSetFire = true });
            return part;
        }

        /// <summary>The tiled wall behind the stove, where splashes leave stains.</summary>
        public static PaintData Backsplash;

        // What stains and cleans: the paint manager's splash particles (what a broken bottle or a burst egg
        // throws at the surface it hit) and brushes, the tiled wall behind the stove, and the magic wand the
        // fairy-touch perk puts on the corner table.
        static void BuildStains(GameObject managers, GameObject corner)
        {
            int paintable = LayerMask.GetMask("Paintable");
            var stain = Resources.Load<BrushData>("BrushData/Stain");
            Set(Kept<PaintManager>(managers), new
            {
                _stainParticles = Splash("StainParticles", stain),
                _stainParticlesProduct = Splash("ProductStainParticles", stain),
                _splashParticles = Splash("SplashParticles", stain),
                _layer = (LayerMask)paintable,
                _multiLayer = (LayerMask)paintable,
                _clearBrush = Resources.Load<BrushData>("BrushData/Clear"),
                _drawBrush = stain,
            });

            var wall = Obj("Backsplash", corner);
            wall.layer = LayerMask.NameToLayer("Paintable");
            wall.transform.localPosition = new Vector3(0f, 1.25f, 0.55f);
            wall.transform.localScale = new Vector3(3f, 2.5f, 0.1f);
            Add<MeshFilter>(wall);
            Add<MeshRenderer>(wall).sharedMaterial = new Material(Shader.Find("StandardWithMask")) { name = "Tiles" };
            Add<MeshCollider>(wall);
            Backsplash = Add<PaintData>(wall, new { Id = 3101, _resolution = 256, _multiplier = 4f });

            var wand = Obj("MagicWand", templates);
            wand.layer = LayerMask.NameToLayer("Clickable");
            Add<BoxCollider>(wand, new { size = new Vector3(0.03f, 0.03f, 0.3f) });
            Set(wand.AddComponent<BoxCollider>(), new { size = new Vector3(0.04f, 0.04f, 0.32f), isTrigger = true });
            Add<Rigidbody>(wand, new { mass = 0.1f });
            var stick = Obj("Mesh", wand);
            stick.transform.localScale = new Vector3(0.03f, 0.03f, 0.3f);
            Add<MeshFilter>(stick);
            Add<MovablePhysics>(wand, new { kinematicInHand = true, kinematicOnTable = true, renderers = new List<Renderer> { Add<MeshRenderer>(stick) } });
            Add<MagicWand>(wand, new { id = 27, movableDestinations = new List<MovableDestination> { MovableDestination.Tools } });
            Add<ContextObjectData>(wand, new { Type = ContextObjectsTypes.Blank, StartObjectPosition = wand.transform });
            Set(Kept<FairyTouch>(managers), new
            {
                MagicWand = wand,
                MagicWandSpawnPos = CornerTable.transform.position + new Vector3(0.2f, 0.02f, -0.2f),
            });
        }

        /// <summary>The mop's head on the tiled floor of the corner's room side, and the holder its grip hangs on.</summary>
        public static Mop MopHead;
        public static MopSpawnPoint MopHolder;
        /// <summary>The floor tiles under the mop, where spills leave stains (their top at y 0).</summary>
        public static PaintData FloorTiles;

        // The mop: its head lies on the floor (held at its height, turned so its back faces the floor it wipes) and,
        // in use, is pulled to the target on the floor in front of the grip in the player's hand; the stick leans
        // from the head to the grip (or the hand), and the grip hangs on its holder until the mop is taken.
        static void BuildMop(GameObject corner)
        {
            var floor = Obj("FloorTiles", corner);
            floor.layer = LayerMask.NameToLayer("Paintable");
            floor.transform.localPosition = new Vector3(1.6f, -0.05f, -1.6f);
            floor.transform.localScale = new Vector3(1.6f, 0.1f, 1.8f);
            Add<MeshFilter>(floor);
            Add<MeshRenderer>(floor).sharedMaterial = new Material(Shader.Find("StandardWithMask")) { name = "FloorTiles" };
            Add<MeshCollider>(floor);
            FloorTiles = Add<PaintData>(floor, new { Id = 3102, _resolution = 256, _multiplier = 4f });

            // The grip is the mop's only movable (unique id 1): only the holder takes it; the scene keeps it (no save).
            MopHolder = Spot<MopSpawnPoint>("MopHolder", corner, new Vector3(1.6f, 1.6f, -1f), new Vector3(0.1f, 0.02f, 0.1f), new
            {
                id = 3005,
                movableDestinations = new List<MovableDestination> { MovableDestination.UniqueID },
                uniqueId = new List<int> { 1 },
                MopPos = corner.transform.position + new Vector3(1.6f, 0.045f, -1.45f),
            });
            MopHolder.gameObject.layer = LayerMask.NameToLayer("Clickable");
            Set(MopHolder, new { LookAtTarget = MopHolder.gameObject });

            var head = Obj("Mop", corner);
            head.layer = LayerMask.NameToLayer("Clickable");
            head.transform.position = MopHolder.MopPos;
            head.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
            Add<BoxCollider>(head, new { size = new Vector3(0.3f, 0.12f, 0.05f) });
            var stick = Obj("Stick", head);
            var grip = Obj("Grip", corner);
            grip.transform.position = MopHolder.transform.position;
            Add<BoxCollider>(grip, new { size = new Vector3(0.04f, 0.2f, 0.04f) });
            var gripMesh = Obj("Mesh", grip);
            gripMesh.transform.localScale = new Vector3(0.04f, 0.2f, 0.04f);
            Add<MeshFilter>(gripMesh);
            Add<MovablePhysics>(grip, new { renderers = new List<Renderer> { Add<MeshRenderer>(gripMesh) } });
            // The point the head follows: on the floor, 0.7 m ahead of the grip held in the hand.
            var target = Obj("MopTarget", grip);
            target.transform.localPosition = new Vector3(0f, -1.4f, 0.7f);

            var mopStick = Add<MopStick>(stick, new { lookAtTarget = grip, FollowingGrabber = true });
            MopHead = Add<Mop>(head, new
            {
                mopTarget = Add<MopTarget>(target),
                mopStick,
                rb = Add<Rigidbody>(head, new { mass = 1f, isKinematic = true }),
                ClearBrush = Resources.Load<BrushData>("BrushData/Clear"),
                CleanRange = 0.06f,
            });
            var hand = Add<MopGrabberHand>(grip, new { mopStick, mop = MopHead, rb = Add<Rigidbody>(grip, new { mass = 0.5f }), uniqueId = 1, SaveIsBlocked = true });
            Set(MopHead, new { grabberHand = hand });
            Set(mopStick, new { mop = MopHead });
            MopHolder.RegisterMovable(hand, false, false);
        }

        // A manager as this scene's objects will meet it: the one kept from an earlier scene (this scene's copy of
        // the managers goes away), else the new one.
        static T Kept<T>(GameObject managers) where T : Component
            => Object.FindObjectOfType<T>() ?? managers.GetComponentInChildren<T>(true);

        // Drops of what splashes, flying till they hit something; their brush paints the stain there.
        static ParticleSystem Splash(string name, BrushData brush)
        {
            var go = Obj(name, templates);
            var particles = Add<ParticleSystem>(go);
            var main = particles.main;
            main.loop = false;
            main.duration = 0.5f;
            main.startLifetime = 1f;
            main.startSpeed = 2f;
            main.simulationSpace = ParticleSystemSimulationSpace.World;
            var emission = particles.emission;
            emission.rateOverTime = 20f;
            var collision = particles.collision;
            collision.enabled = true;
            collision.sendCollisionMessages = true;
            collision.lifetimeLossMultiplier = 1f;
            Add<Brush>(go, new { Data = brush, optionalBrushData = brush, _layer = (LayerMask)LayerMask.GetMask("Default", "Ingredient", "Paintable") });
            return particles;
        }

        // Sparks that fly when a fixture breaks (off until then).
        static ParticleSystem Sparks(GameObject parent)
        {
            var sparks = Obj("Sparks", parent);
            sparks.SetActive(false);
            return Add<ParticleSystem>(sparks);
        }
    }
}
