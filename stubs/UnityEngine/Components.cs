// Stands in for Unity's engine: the components that the scripts use, holding what they are given,
// with no renderer, sound or physics behind them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Behaviour
    {
        public Material material = new Material();
    }

    public class Material : Object
    {
        private Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value)
        {
            textureOffsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 value;
            textureOffsets.TryGetValue(name, out value);
            return value;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class ParticleSystem : Component
    {
        public float time;
        public int particleCount { get; private set; }

        public void Emit(int count)
        {
            particleCount += count;
        }

        public void Clear()
        {
            particleCount = 0;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 totalForce;

        public Vector2 position
        {
            get { return transform.position; }
        }

        /// <summary>
        /// Unity would have its physics engine move the body; in this stub the force is only added
        /// into totalForce, which never resets and moves nothing.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            totalForce = new Vector2(totalForce.x + force.x, totalForce.y + force.y);
        }
    }
}
