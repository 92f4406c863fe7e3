// Stand-in for Unity's renderers, materials, sprites, cameras, animators and particle systems.
// Nothing is drawn and no art ships: a material only holds its named values, and with no clips an
// animator state takes kStateLength seconds to play through.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;

        [field: SerializeField]
        public bool enabled { get; set; } = true;

        /// <summary>
        /// The renderer's own material.
        /// </summary>
        public Material material
        {
            get { return _material ??= new Material(); }
            set { _material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField]
        public Sprite sprite { get; set; }

        [field: SerializeField]
        public bool flipX { get; set; }

        [field: SerializeField]
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Named shader values; floats and colours are kept as vectors.
    /// </summary>
    public class Material : Object
    {
        readonly Dictionary<string, Vector4> _values = new Dictionary<string, Vector4>();

        public bool HasProperty(string name) => _values.ContainsKey(name);
        public float GetFloat(string name) => GetVector(name).x;
        public void SetFloat(string name, float value) => _values[name] = new Vector4(value, 0, 0, 0);
        public Vector4 GetVector(string name) => _values.TryGetValue(name, out Vector4 value) ? value : default;
        public void SetVector(string name, Vector4 value) => _values[name] = value;
        public Color GetColor(string name) => new Color(GetVector(name).x, GetVector(name).y, GetVector(name).z, GetVector(name).w);
        public void SetColor(string name, Color value) => _values[name] = new Vector4(value.r, value.g, value.b, value.a);
    }

    public class Sprite : Object
    {
        public Vector2 pivot { get; set; }
        public float pixelsPerUnit { get; set; } = 100;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The camera drawing right now, during the render step.
        /// </summary>
        public static Camera current { get; internal set; }

        public int pixelWidth = 320;
        public int pixelHeight = 240;
        public float orthographicSize = 120;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;

        public float normalizedTime { get; internal set; }

        public bool IsName(string name) => name == stateName;
    }

    public class Animator : Behaviour
    {
        public const float kStateLength = 0.5f;

        AnimatorStateInfo _state;

        public float speed { get; set; } = 1;

        public void Play(string stateName)
        {
            Play(stateName, -1);
        }

        /// <summary>
        /// Without a normalizedTime, the state already playing goes on; a new one starts at 0.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity)
        {
            if (stateName == _state.stateName && float.IsNegativeInfinity(normalizedTime))
                return;
            _state.stateName = stateName;
            _state.normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _state;

        internal void Advance(float deltaTime)
        {
            _state.normalizedTime += deltaTime * speed / kStateLength;
        }
    }

    public class ParticleSystem : Component
    {
        public MainModule main;

        public struct MainModule
        {
            public float duration;
            public MinMaxCurve startLifetime;
        }

        public struct MinMaxCurve
        {
            public float constant;
            public float constantMax;
        }
    }
}
