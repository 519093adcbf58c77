// Stand-in for UnityEngine (Unity engine API): renderers, animation and particles holding their state only.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Reading gives the shared first material itself, unlike Unity, where reading material
        /// makes a copy owned by this renderer.
        /// </summary>
        public Material material { get => materials[0]; set => materials = new[] { value }; }
        public Material[] materials { get => mats ??= new[] { new Material() }; set => mats = value; }
    }
    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public string lastPlayed { get; private set; }
        public string lastTrigger { get; private set; }
        public void Play(string stateName) => lastPlayed = stateName;
        /// <summary>
        /// The layer and normalized time are ignored here, while Unity uses them to choose the
        /// layer and the starting point of the state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => lastPlayed = stateName;
        public void SetTrigger(string name) => lastTrigger = name;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(lastPlayed);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length { get; set; } = 1f;
    }

    // Holds the states the game tunes and records what it was asked to play.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string lastPlayed { get; private set; }
        public AnimationState this[string name]
        {
            get
            {
                // An unknown name creates a new state here, unlike Unity, whose indexer gives null
                // for a clip the component does not have.
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }
        public bool Play() { lastPlayed ??= ""; return true; }
        public bool Play(string animation) { lastPlayed = animation; return true; }
    }

    public class ParticleSystem : Component
    {
        internal MinMaxCurve velX, velY;
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
    }

    // A module is a view onto its particle system, as in Unity: setting a field on the copy changes the system.
    public struct VelocityOverLifetimeModule
    {
        readonly ParticleSystem ps;
        internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
        public MinMaxCurve x { get => ps.velX; set => ps.velX = value; }
        public MinMaxCurve y { get => ps.velY; set => ps.velY = value; }
    }

    public struct MinMaxCurve
    {
        public float constant;
        public MinMaxCurve(float constant) { this.constant = constant; }
        public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }
}
