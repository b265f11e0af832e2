// The kitchen's cooking places (heating, pouring, boiling, blending): the stove with a pan and a pot, the deep
// fryer, the microwave, the sink with its soap dispenser, the food processor and the shelf of bottles, as the
// kitchen scene holds them.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameStart
    {
        /// <summary>The stove's two hot plates (tops at y 0.9): the pan stands on the first, the pot on the second.</summary>
        public static HotPlateHeater[] HotPlates;
        /// <summary>The starting pan and pot (on the stove's plates) and the food processor's jug (beside its base).</summary>
        public static Container Pan, Pot;
        public static MixContainer Jug;
        public static FrierHeater Fryer;
        public static MicrowaveStand Microwave;
        public static SinkWater Sink;
        public static SoapDispenser Soap;
        public static MixerStand Mixer;
        /// <summary>The shelf the bottles (oil, salt, pepper) stand on.</summary>
        public static GameObject Shelf;

        static void BuildCooking(GameObject kitchen, GameObject gui)
        {
            // The pouring monitor's panel (how much is being poured), cloned for each bottle or tap that pours.
            var pouring = gui.GetComponent<GUIKitchen>().pouring;
            var panel = Add<GUIPouringMonitorInstance>(UI("PouringPanel", templates), new { parent = pouring });
            Wire(panel);
            Set(pouring, new { panel });
            // Its window (what goes into which container): the container's name, the mix line and the fluid line.
            var window = (GUIPouringWindow)FindField(typeof(GUIPouringMonitor), "windowPrefab").GetValue(pouring);
            Set(window, new
            {
                mixtureElement = Win<GUIPouringWindowElement>("Mixture", window.gameObject),
                fluidElement = Win<GUIPouringWindowElement>("Fluid", window.gameObject),
            });

            HotPlates = BuildStove(kitchen, new Vector3(2.5f, 0f, 1f));
            Fryer = BuildFryer(kitchen, new Vector3(3.5f, 0f, 1f));
            Microwave = BuildMicrowave(kitchen, new Vector3(4.5f, 0f, 1f));
            Sink = BuildSink(kitchen, new Vector3(5.5f, 0f, 1f));
            Mixer = BuildMixer(kitchen, new Vector3(6.5f, 0f, 1f));
            Shelf = BuildShelf(kitchen, new Vector3(7.5f, 0f, 1f));
        }

        // What a pouring bottle or tap lets fall: a small trigger sphere carrying the poured products, kept
        // (inactive) beside the manager that hands it out.
        static GameObject PouredSphere(GameObject stands)
        {
            var holder = Obj("Templates", stands);
            holder.SetActive(false);
            var sphere = Obj("VirtualProductSphere", holder);
            Add<Rigidbody>(sphere, new { isKinematic = true, useGravity = false });
            Add<SphereCollider>(sphere, new { radius = 0.05f, isTrigger = true });
            Add<VirtualProductSphere>(sphere);
            Add<VirtualProductSphereTrigger>(sphere);
            return sphere;
        }

        // A spot of a stand: a thin solid pad (what the player clicks) whose top is the spot.
        static T Spot<T>(string name, GameObject parent, Vector3 localPosition, Vector3 size, object fields = null) where T : SpawnPoint
        {
            var go = Obj(name, parent);
            go.layer = parent.layer;
            go.transform.localPosition = localPosition;
            Add<BoxCollider>(go, new { size, center = new Vector3(0f, -size.y / 2f, 0f) });
            var spot = Add<T>(go, fields);
            if (spot.movableDestinations.Count == 0)
                spot.movableDestinations.Add(MovableDestination.Any);
            return spot;
        }

        // A knob, tap or button on a stand.
        static T Knob<T>(string name, GameObject parent, Vector3 localPosition, object fields = null) where T : Component
        {
            var go = Obj(name, parent);
            go.layer = parent.layer;
            go.transform.localPosition = localPosition;
            Add<BoxCollider>(go, new { size = new Vector3(0.06f, 0.06f, 0.04f) });
            return Add<T>(go, fields);
        }

        // An on/off knob: value 0 off, 1 on.
        static Switch OnOff(string name, GameObject parent, Vector3 localPosition, int id)
            => Knob<Switch>(name, parent, localPosition, new { id, type = SwitchType.VALUE, minValue = 0f, maxValue = 1f, modeCount = 1 });

        // A heat trigger of a heater (its heat is the heater's). On a hob it is thin: it touches the "Heat"
        // trigger of a pan or pot set on it (from 1 cm below the vessel's bottom) but stays below its floor,
        // where the food lies.
        static HeatTrigger HeatPad(string name, GameObject parent, Vector3 localPosition, Vector3 size, GameObject heater, GoodnesType type)
        {
            var go = Obj(name, parent);
            go.transform.localPosition = localPosition;
            Add<BoxCollider>(go, new { size, isTrigger = true });
            return Add<HeatTrigger>(go, new { customHeater = heater, thermalGoodnesType = type });
        }

        static Renderer Lamp(string name, GameObject parent)
            => Add<MeshRenderer>(Obj(name, parent));

        // The stove: two hot plates whose heat is their knob's value (0 off, 1 on); what lies on a plate takes
        // its heat directly, a pan or pot set on it passes the heat to its content.
        static HotPlateHeater[] BuildStove(GameObject kitchen, Vector3 position)
        {
            var stove = Box("Stove", kitchen, position, new Vector3(0.8f, 0.88f, 0.8f));
            Add<WorkStand>(stove, new { id = 101 });
            var plates = new HotPlateHeater[2];
            for (int i = 0; i < 2; i++)
            {
                float x = i == 0 ? -0.2f : 0.2f;
                var spot = Spot<SpawnPoint>("Plate" + i, stove, new Vector3(x, 0.9f, 0f), new Vector3(0.3f, 0.02f, 0.3f), new { id = 1101 + i });
                var heater = Obj("Heater" + i, stove);
                plates[i] = Add<HotPlateHeater>(heater, new { sw = OnOff("Knob" + i, stove, new Vector3(x, 0.75f, -0.42f), 1118 + i), lightIndicator = Lamp("Light" + i, stove) });
                HeatPad("Heat" + i, spot.gameObject, Vector3.zero, new Vector3(0.3f, 0.01f, 0.3f), heater, GoodnesType.THERMAL);
                // A pan on the first plate, a pot on the second.
                if (i == 0)
                    Pan = Lay(53, stove, spot.transform.localPosition);
                else
                    Pot = Lay(54, stove, spot.transform.localPosition);
            }
            return plates;
        }

        // The deep fryer: a basin (its bottom at y 0.6) that the fill button fills with oil and the drain
        // button empties; its heat is the knob's value with oil, a tenth of it without.
        static FrierHeater BuildFryer(GameObject kitchen, Vector3 position)
        {
            var stand = Box("Fryer", kitchen, position, new Vector3(0.6f, 0.6f, 0.6f));
            // The basin: the fryer counts the food in it.
            Add<BoxCollider>(stand, new { size = new Vector3(0.4f, 0.3f, 0.4f), center = new Vector3(0f, 0.75f, 0f), isTrigger = true });
            Spot<SpawnPoint>("Basket", stand, new Vector3(0f, 0.62f, 0f), new Vector3(0.4f, 0.02f, 0.4f), new { id = 1103 });
            var oil = Obj("Oil", stand);
            oil.transform.localPosition = new Vector3(0f, 0.8f - 1.75f, 0f);
            Add<MeshRenderer>(oil);
            oil.SetActive(false);
            var fryer = Add<FrierHeater>(stand, new
            {
                id = 102,
                frierHeaterID = 1,
                sw = OnOff("Knob", stand, new Vector3(0f, 0.45f, -0.32f), 1110),
                frierRenderer = Lamp("Body", stand),
                lightIndicator = Lamp("Light", stand),
                Oil = oil,
                OilHeat = HeatPad("OilHeat", stand, new Vector3(0f, 0.72f, 0f), new Vector3(0.4f, 0.2f, 0.4f), stand, GoodnesType.ThermalDeepFrying).gameObject,
                BakingHeat = HeatPad("BakingHeat", stand, new Vector3(0f, 0.72f, 0f), new Vector3(0.4f, 0.2f, 0.4f), stand, GoodnesType.ThermalBaking).gameObject,
            });
            Knob<FrierButton>("FillButton", stand, new Vector3(-0.15f, 0.45f, -0.32f), new { thisFrier = fryer, Fill = true });
            Knob<FrierButton>("DrainButton", stand, new Vector3(0.15f, 0.45f, -0.32f), new { thisFrier = fryer, Fill = false });
            return fryer;
        }

        // The microwave on a counter: its turntable (y 0.92) behind a door hinged on the left; the time button
        // adds 30 s, the power knob sets low, medium or high, the stop button ends it.
        static MicrowaveStand BuildMicrowave(GameObject kitchen, Vector3 position)
        {
            var stand = Box("Microwave", kitchen, position, new Vector3(0.6f, 0.9f, 0.5f));
            var plate = Spot<SpawnPoint>("Turntable", stand, new Vector3(0f, 0.92f, 0f), new Vector3(0.3f, 0.02f, 0.3f), new { id = 1104 });
            var turntable = Add<Rigidbody>(plate.gameObject, new { isKinematic = true });
            var door = Knob<Door>("Door", stand, new Vector3(-0.2f, 1.05f, -0.2f), new { id = 1111, type = SwitchType.MODE, modeCount = 1, tweenTo = new Vector3(0f, 90f, 0f) });
            Set(door.GetComponent<BoxCollider>(), new { size = new Vector3(0.4f, 0.25f, 0.02f), center = new Vector3(0.2f, 0f, 0f) });
            var screen = UI("Screen", stand);
            var microwave = Add<MicrowaveStand>(stand, new
            {
                id = 103,
                powerSwitch = Knob<Switch>("PowerKnob", stand, new Vector3(0.25f, 1.1f, -0.22f), new { id = 1112, type = SwitchType.MODE, modeCount = 2 }),
                timeSwitch = Knob<Switch>("TimeButton", stand, new Vector3(0.25f, 1.02f, -0.22f), new { id = 1113, type = SwitchType.MODE, modeCount = 1 }),
                stopSwitch = Knob<Switch>("StopButton", stand, new Vector3(0.25f, 0.95f, -0.22f), new { id = 1114, type = SwitchType.MODE, modeCount = 1 }),
                door,
                plate = turntable,
                timeAdd = 30f,
                timeMax = 600f,
                rotateSpeed = 90f,
                timeText = UI<Text>("Time", screen),
                globalTimeText = UI<Text>("Clock", screen),
                loText = UI<AutoLocalizedText>("Lo", screen, new { stringID = "ui_power_low" }),
                medText = UI<AutoLocalizedText>("Med", screen, new { stringID = "ui_power_medium" }),
                hiText = UI<AutoLocalizedText>("Hi", screen, new { stringID = "ui_power_high" }),
                doorText = UI<Text>("DoorText", screen),
                onMaterial = Resources.Load<Material>("MicrowaveOn"),
                offMaterial = Resources.Load<Material>("MicrowaveOff"),
                baseRenderer = Lamp("Body", stand),
            });
            HeatPad("Heat", stand, new Vector3(0f, 1.05f, 0f), new Vector3(0.36f, 0.24f, 0.36f), stand, GoodnesType.ThermalMicrowave);
            return microwave;
        }

        // The sink: a basin (bottom at y 0.7) under the tap; the left tap runs warm water, the right one cold,
        // both half warm. The soap dispenser beside it pours soap for a moment when pressed.
        static SinkWater BuildSink(GameObject kitchen, Vector3 position)
        {
            var stand = Box("Sink", kitchen, position, new Vector3(0.6f, 0.7f, 0.6f));
            Spot<SinkSpawnPoint>("Basin", stand, new Vector3(0f, 0.72f, 0f), new Vector3(0.4f, 0.02f, 0.4f), new { id = 1105 });
            var tap = Obj("Tap", stand);
            tap.transform.localPosition = new Vector3(0f, 1.2f, 0f);
            var sink = Add<SinkWater>(stand, new { quantityPerSphere = 50f, fluid = Add<VirtualProductTransporter>(tap) });
            Set(sink, new
            {
                swLeftMode = Knob<SinkSwitch>("WarmTap", stand, new Vector3(-0.12f, 1.0f, 0.25f), new { id = 1115, type = SwitchType.MODE, modeCount = 1, sinkWater = sink, tweenTo = new Vector3(0f, 0f, 90f) }),
                swRightMode = Knob<SinkSwitch>("ColdTap", stand, new Vector3(0.12f, 1.0f, 0.25f), new { id = 1116, type = SwitchType.MODE, modeCount = 1, sinkWater = sink, tweenTo = new Vector3(0f, 0f, -90f) }),
            });

            var dispenser = Obj("SoapDispenser", stand);
            dispenser.layer = stand.layer;
            dispenser.transform.localPosition = new Vector3(0.15f, 1.1f, 0.2f);
            // Its nozzle reaches over the basin.
            var nozzle = Obj("Nozzle", dispenser);
            nozzle.transform.localPosition = new Vector3(-0.1f, -0.05f, -0.2f);
            Soap = Add<SoapDispenser>(dispenser, new
            {
                sw = Knob<Switch>("Button", dispenser, new Vector3(0f, 0.05f, 0f), new { id = 1117, type = SwitchType.MODE, modeCount = 1 }),
                startPoint = nozzle.transform,
                onPosition = new Vector3(0f, 0.04f, 0f),
                offPosition = new Vector3(0f, 0.05f, 0f),
                particleTime = 1f,
                quantityPerSphere = 2f,
                productId = 999,
            });
            return sink;
        }

        // The food processor: its base (what the jug is set on), the on and off buttons and the jug beside them.
        static MixerStand BuildMixer(GameObject kitchen, Vector3 position)
        {
            var stand = Box("FoodProcessor", kitchen, position, new Vector3(0.8f, 0.9f, 0.5f));
            var spot = Spot<MixerSpawnPoint>("Base", stand, new Vector3(-0.15f, 0.92f, 0f), new Vector3(0.2f, 0.02f, 0.2f), new { id = 1106 });
            spot.movableDestinations[0] = MovableDestination.Containers;
            var mixer = Add<MixerStand>(stand, new { id = 104 });
            Knob<PushButton>("OnButton", stand, new Vector3(-0.2f, 0.85f, -0.27f), new { MovePivot = 0.01f }).OnClick.AddListener(mixer.StartBlend);
            Knob<PushButton>("OffButton", stand, new Vector3(-0.1f, 0.85f, -0.27f), new { MovePivot = 0.01f }).OnClick.AddListener(mixer.StopBlend);
            // Its jug beside the base.
            Jug = (MixContainer)Lay(56, stand, new Vector3(0.2f, 0.9f, 0f));
            return mixer;
        }

        // A starting vessel lying where it is put (shown once the first-play tutorial is skipped or done; a loaded
        // game brings its own).
        static Container Lay(int id, GameObject stand, Vector3 localPosition)
        {
            if (AssetBundleManager.Me == null || !AssetBundleManager.Me.BundlesLoaded)
                return null;
            return Place<Container>(AssetBundleType.CONTAINERS, id, stand.transform.root.Find("Movables").gameObject, stand.transform.TransformPoint(localPosition));
        }

        // A shelf with the spots of the bottles (oil, salt, pepper), each where its bottle's pivot rests (the oil bottle's
        // at its neck, the shakers' at their base) above its pad on the shelf; with the starting movables, a spawner
        // makes each bottle on its spot when it starts (a loaded game brings its own bottles).
        static GameObject BuildShelf(GameObject kitchen, Vector3 position)
        {
            var shelf = Box("Shelf", kitchen, position, new Vector3(0.6f, 0.88f, 0.4f));
            var bottles = Obj("ShelfBottles", kitchen.transform.Find("Movables").gameObject);
            bottles.transform.localPosition = position;
            int[] ids = { 2, 10, 11 };
            float[] pivots = { 0.225f, 0f, 0f };
            for (int i = 0; i < ids.Length; i++)
            {
                var spot = Spot<SpawnPoint>("Bottle" + ids[i], shelf, new Vector3(-0.2f + 0.2f * i, 0.9f + pivots[i], 0f), new Vector3(0.15f, 0.02f, 0.15f), new { id = 1107 + i });
                Set(spot.GetComponent<BoxCollider>(), new { center = new Vector3(0f, -0.01f - pivots[i], 0f) });
                Add<SpawnPointThatSpawnsProductPart>(Obj("Bottle" + ids[i], bottles), new { idToCreate = ids[i], optionalSpawnTarget = spot });
            }
            return shelf;
        }
    }
}
