// Stand-in of the Unity engine (not Unity's code): cameras, renderers, audio and 2D physics components.
// They keep their values and draw, play or simulate nothing; Engine.cs finds the colliders' overlaps.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>The first enabled camera on an active object.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
    }

    /// <summary>Art that is not in the project: a blank placeholder with a name.</summary>
    public class Sprite : Object { }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class LineRenderer : Component
    {
        readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class TrailRenderer : Component
    {
        public Color startColor, endColor;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        Color color = Color.white;
        public MainModule main => new MainModule { system = this };

        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor { get => system.color; set => system.color = value; }
        }
    }

    /// <summary>Sound that is not in the project: a blank placeholder with a name.</summary>
    public class AudioClip : Object { }

    /// <summary>Plays nothing: it keeps its clip and whether it was started; a disabled source is not playing.</summary>
    public class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip;
        public bool loop, mute;
        public float pitch = 1f;

        public bool isPlaying => playing && enabled;
        public void Play() => playing = true;
        public void PlayDelayed(float delay) => playing = true;
        public void Stop() => playing = false;
    }

    /// <summary>A box of size times its object's scale, centred on the object.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }
    public enum ForceMode2D { Force }

    /// <summary>Keeps its values; it simulates nothing.</summary>
    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
        public float rotation, torque;
        public void AddTorque(float torque, ForceMode2D mode) => this.torque += torque;
    }
}
