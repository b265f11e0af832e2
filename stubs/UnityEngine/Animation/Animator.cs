// Stand-in for UnityEngine.Animator (Unity engine): parameters held; each layer has a current state whose time advances with the player loop.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly HashSet<Animator> s_Live = new HashSet<Animator>();

        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        [System.NonSerialized] private readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();
        [System.NonSerialized] private readonly Dictionary<string, AnimationClip> m_MadeClips = new Dictionary<string, AnimationClip>();

        private sealed class LayerState
        {
            public string state = string.Empty;
            public float time;
        }

        static Animator()
        {
            Engine.Ticked += Tick;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }

        protected internal override void OnComponentAdded()
        {
            base.OnComponentAdded();
            s_Live.Add(this);
        }

        protected internal override void OnComponentRemoved()
        {
            base.OnComponentRemoved();
            s_Live.Remove(this);
        }

        private static void Tick(float deltaTime)
        {
            if (s_Live.Count == 0) return;
            foreach (var a in new List<Animator>(s_Live))
            {
                if (a == null) { s_Live.Remove(a); continue; }
                if (!a.isActiveAndEnabled) continue;
                // Only UnscaledTime is told apart, so an AnimatePhysics animator advances by the
                // same deltaTime as the rest, where Unity steps it with the physics loop.
                a.Advance(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : deltaTime);
            }
        }

        // Moves every layer's state time on by deltaTime (times speed), as a frame does.
        public void Update(float deltaTime)
        {
            Advance(deltaTime);
        }

        private void Advance(float deltaTime)
        {
            foreach (var layer in m_Layers.Values)
                layer.time += deltaTime * speed;
        }

        private LayerState Layer(int layerIndex)
        {
            // Layer -1 always means layer 0 here; in Unity, -1 makes Play search every layer for
            // the first state of that name.
            if (layerIndex < 0) layerIndex = 0;
            LayerState layer;
            if (!m_Layers.TryGetValue(layerIndex, out layer))
            {
                // The controller's default state stands for its first clip.
                layer = new LayerState();
                var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
                if (clips != null && clips.Length > 0 && clips[0] != null) layer.state = clips[0].name;
                m_Layers[layerIndex] = layer;
            }
            return layer;
        }

        // The clip a state plays: the controller's clip of that name, else a 1 s clip made for it.
        private AnimationClip ClipFor(string state)
        {
            if (string.IsNullOrEmpty(state)) return null;
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips != null)
                foreach (var c in clips)
                    if (c != null && c.name == state) return c;
            // An unknown state name still becomes current, played by a clip made for it, where
            // Unity warns that the state could not be found and keeps the current one.
            AnimationClip made;
            if (!m_MadeClips.TryGetValue(state, out made))
            {
                made = new AnimationClip { name = state };
                m_MadeClips[state] = made;
            }
            return made;
        }

        // ---- states ----

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        // Without a time the state starts from its beginning unless it is already the current one.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            LayerState l = Layer(layer);
            string state = ShortName(stateName);
            bool same = l.state == state;
            l.state = state;
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                AnimationClip clip = ClipFor(state);
                l.time = normalizedTime * (clip != null ? clip.length : 1f);
            }
            else if (!same)
            {
                l.time = 0f;
            }
        }

        // Transitions are not blended here: the target state becomes current at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            CrossFade(stateName, normalizedTransitionDuration, -1, float.NegativeInfinity);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            CrossFade(stateName, normalizedTransitionDuration, layer, normalizedTimeOffset, 0f);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime)
        {
            LayerState l = Layer(layer);
            string state = ShortName(stateName);
            if (l.state == state && float.IsNegativeInfinity(normalizedTimeOffset)) return;
            Play(stateName, layer, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState l = Layer(layerIndex);
            AnimationClip clip = ClipFor(l.state);
            float length = clip != null ? clip.length : 1f;
            return new AnimatorStateInfo(l.state, length, length > 0f ? l.time / length : 0f, speed, clip != null && clip.isLooping);
        }

        // No transition is ever under way, so there is no next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(string.Empty, 0f, 0f, 0f, false);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = ClipFor(Layer(layerIndex).state);
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(clip, 1f) };
        }

        public bool IsInTransition(int layerIndex) { return false; }

        // ---- layers ----

        public void SetLayerWeight(int layerIndex, float weight)
        {
            // The weight is stored and the layer created, but nothing here reads the weight, where
            // Unity blends the layer by it.
            m_LayerWeights[layerIndex] = weight;
            Layer(layerIndex);
        }

        // ---- parameters ----

        public void SetBool(string name, bool value) { m_Bools[name] = value; }

        public void SetInteger(string name, int value) { m_Ints[name] = value; }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        // A trigger is a bool that stays set until reset (no transition here consumes it).
        public void SetTrigger(string name) { m_Bools[name] = true; }
        public void ResetTrigger(string name) { m_Bools[name] = false; }

        // ---- names and hashes ----

        // "Base Layer.walk" and "walk" name the same state.
        internal static string ShortName(string stateName)
        {
            if (stateName == null) return string.Empty;
            int dot = stateName.LastIndexOf('.');
            return dot >= 0 ? stateName.Substring(dot + 1) : stateName;
        }
    }
}
