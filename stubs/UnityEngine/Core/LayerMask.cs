// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers; layer names come from a fixed table (Unity's built-in layers and the ones the game names).
namespace UnityEngine
{
    public struct LayerMask
    {
        // Index = layer number. Built-in layers 0-5; the game's layers from 8 (Paintable is 30: the sponge's strategy
        // casts against layer 30 by number).
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Ingredient", "InContainer", "InMove", "IngredientArea", "", "Clickable", "", "Stains",
            "SurfaceHidden", "WaterSurface", "Player", "IngredientAreaTrigger", "PredictCollision", "EnviroUI", "", "",
            "", "", "", "", "", "", "Paintable", ""
        };

        int mask;

        public int value
        {
            get => mask;
            set => mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < names.Length; i++)
                if (names[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) m |= 1 << layer;
            }
            return m;
        }

        public override string ToString() => mask.ToString();
    }
}
