// Stand-in for the Unity engine: audio, camera, sprites, 2D colliders and the UI's Text and Image.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }

        /// <summary>
        /// Unity's AudioClip has no public constructor; its clips come from assets or
        /// AudioClip.Create.
        /// </summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>
    /// Plays its clip for the clip's length; the console shows each clip played and by which object.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        double startTime = double.NaN;

        public bool isPlaying
        {
            // A clip counts as playing for its length from Play, with no loop or pause, both of
            // which Unity's AudioSource offers.
            get { return clip != null && Player.now - startTime < clip.length; }
        }

        public void Play()
        {
            startTime = Player.now;
            Console.WriteLine(string.Format("[audio] {0} plays {1}", gameObject.name, clip?.name));
        }

        public void Stop()
        {
            startTime = double.NaN;
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;

        internal virtual Vector2 halfSize
        {
            get { return Vector2.zero; }
        }

        internal virtual float radiusValue
        {
            get { return 0; }
        }

        //boxes and circles at their objects' world positions, neither scaled nor rotated
        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            float dx = Math.Abs(a.x - b.x) - halfSize.x - other.halfSize.x;
            float dy = Math.Abs(a.y - b.y) - halfSize.y - other.halfSize.y;
            return (dx < 0 && dy < 0) || Math.Sqrt(Math.Pow(Math.Max(dx, 0), 2) + Math.Pow(Math.Max(dy, 0), 2)) < radiusValue + other.radiusValue;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;

        internal override Vector2 halfSize
        {
            get { return new Vector2(size.x / 2, size.y / 2); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius;

        internal override float radiusValue
        {
            get { return radius; }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }
}
