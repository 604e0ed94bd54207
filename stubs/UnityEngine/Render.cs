// Stand-in for the Unity engine (UnityEngine): renderers that only hold what they would draw
// (sprites, lines, particles); the host's text renderer lists them. Sprites are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds => new Bounds(Vector3.zero, Vector3.one);

        /// <summary>Host-facing: a blank sprite that only has a name.</summary>
        public static Sprite Placeholder(string name) => name == null ? null : new Sprite { name = name };
    }

    public class Renderer : Behaviour
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override string Describe() => enabled && sprite != null
            ? "sprite=" + sprite.name + (color != Color.white ? " color=" + color : "") : null;
    }

    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        public Color startColor = Color.white, endColor = Color.white;
        public bool useWorldSpace = true, loop;
        List<Vector3> positions = new List<Vector3>();

        public int positionCount
        {
            get => positions.Count;
            set
            {
                while (positions.Count < value) positions.Add(Vector3.zero);
                if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
            }
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        internal override string Describe() => enabled && positions.Count > 0
            ? "line=" + string.Join("-", positions.Select(p => $"({p.x:0.#},{p.y:0.#})")) : null;
    }

    /// <summary>Particles that only age: each lives its start lifetime, then goes.</summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public float remainingLifetime;
            public float startLifetime;
        }

        public struct MainModule
        {
            public int maxParticles;
            public float startLifetime;
        }

        public MainModule main = new MainModule { maxParticles = 1000, startLifetime = 1 };
        [NonSerialized] List<Particle> particles = new List<Particle>();

        public void Emit(int count)
        {
            for (int i = 0; i < count && particles.Count < main.maxParticles; i++)
            {
                particles.Add(new Particle { position = transform.position, remainingLifetime = main.startLifetime, startLifetime = main.startLifetime });
            }
        }

        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles = buffer.Take(size).ToList();
        }

        internal void Age(float dt)
        {
            particles = particles.Select(p => { p.remainingLifetime -= dt; return p; }).Where(p => p.remainingLifetime > 0).ToList();
        }

        internal override string Describe() => particles.Count > 0 ? "particles=" + particles.Count : null;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.Rendering
{
    // Only imported by the game; nothing in it is used.
    public enum ShadowCastingMode { }
}
