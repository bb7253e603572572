// Stand-in for the Unity engine's rendering types (UnityEngine): Texture2D, Sprite, renderers, ParticleSystem modules, Animator; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        /// <summary>
        /// Only the size is kept; unlike Unity's Texture2D, no pixel data is stored.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Bounds bounds { get; private set; }
        public Vector2[] vertices { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            float w = rect.width / pixelsPerUnit, h = rect.height / pixelsPerUnit;
            Vector2 lo = new Vector2(-pivot.x * w, -pivot.y * h), hi = lo + new Vector2(w, h);
            return new Sprite
            {
                rect = rect,
                bounds = new Bounds((lo + hi) / 2f, new Vector3(w, h, 0f)),
                vertices = new[] { lo, new Vector2(lo.x, hi.y), hi, new Vector2(hi.x, lo.y) },
            };
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        /// <summary>
        /// Offsets and scales the sprite's bounds by the transform but ignores its rotation, while
        /// Unity returns the world-space box around the rotated sprite.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 s = transform.lossyScale, abs = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
                Bounds b = sprite.bounds;
                return new Bounds(transform.position + Vector3.Scale(b.center, s), Vector3.Scale(b.size, abs));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public enum ParticleSystemStopAction
    {
        None,
        Disable,
        Destroy
    }

    public class ParticleSystem : Component
    {
        private float startSize = 1f;
        private float shapeRadius = 1f;
        private float duration = 5f;
        private bool loop = true;
        private ParticleSystemStopAction stopAction;
        private float played;
        private bool started;

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        // Plays on awake in the scene; a system that does not loop stops after its duration and then
        // takes its stop action, as the engine does.
        internal void Step(float deltaTime)
        {
            if (!started)
            {
                started = isPlaying = true;
            }
            played += deltaTime;
            if (isPlaying && !loop && played >= duration)
            {
                isPlaying = false;
                if (stopAction == ParticleSystemStopAction.Destroy)
                {
                    Destroy(gameObject);
                }
                else if (stopAction == ParticleSystemStopAction.Disable)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve startSize
            {
                get { return new MinMaxCurve(system.startSize); }
                set { system.startSize = value.constant; }
            }

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }

            public bool loop
            {
                get { return system.loop; }
                set { system.loop = value; }
            }

            public ParticleSystemStopAction stopAction
            {
                get { return system.stopAction; }
                set { system.stopAction = value; }
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float radius
            {
                get { return system.shapeRadius; }
                set { system.shapeRadius = value; }
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(string name)
        {
            this.name = name;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// Values are only stored and no state machine runs; a name the controller does not define
        /// is accepted here, where Unity logs a warning.
        /// </summary>
        public void SetFloat(string name, float value) => parameters[name] = value;
    }
}
