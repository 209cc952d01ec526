// Stand-in for UnityEngine's components (audio, animation, sprites, colliders, physics, camera):
// not the engine. Nothing is heard or drawn: a source shows the clip it started and whether it
// plays, an animation whether its clip still runs, a collider its bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> delayed = new List<AudioSource>();

        /// <summary>HOST: the names of the clips started, in order.</summary>
        public static readonly List<string> Played = new List<string>();

        private float startAt;

        public AudioClip clip;
        public bool playOnAwake = true;
        public bool mute;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            PlayDelayed(0);
        }

        public void PlayDelayed(float delay)
        {
            Stop();
            startAt = Time.time + delay;
            if (delay > 0)
            {
                delayed.Add(this);
            }
            else
            {
                Begin();
            }
        }

        public void Stop()
        {
            isPlaying = false;
            delayed.Remove(this);
        }

        void Begin()
        {
            isPlaying = clip != null;
            if (isPlaying)
            {
                Played.Add(clip.name);
            }
        }

        internal static void StartDelayed()
        {
            foreach (var source in delayed.Where(s => Time.time >= s.startAt - 1e-4f).ToList())
            {
                delayed.Remove(source);
                if (source)
                {
                    source.Begin();
                }
            }
        }

        internal static void Reset()
        {
            delayed.Clear();
            Played.Clear();
        }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    /// <summary>A played clip runs for its length, or until Stop when the wrap mode is Loop.</summary>
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        private string playing;
        private float endTime;

        public AnimationClip clip;
        public WrapMode wrapMode;

        public bool isPlaying
        {
            get { return playing != null && (wrapMode == WrapMode.Loop || Time.time < endTime - 1e-4f); }
        }

        /// <summary>HOST: whether the named clip is the one running.</summary>
        public bool IsPlaying(string name)
        {
            return isPlaying && playing == name;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            clips[newName] = clip;
        }

        public bool Play()
        {
            return clip != null && Run(clip.name, clip);
        }

        public bool Play(string name)
        {
            return clips.TryGetValue(name, out AnimationClip found) && Run(name, found);
        }

        bool Run(string name, AnimationClip run)
        {
            playing = name;
            endTime = Time.time + run.length;
            return true;
        }

        public void Stop()
        {
            playing = null;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Values are only stored and nothing reads them, unlike Unity, where an Animator's
        /// controller uses its parameters for transitions.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class Sprite : Object
    {
    }

    public class Rigidbody : Component
    {
    }

    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            // Bounds here are the size around the position, ignoring the center, rotation and
            // scale that Unity's BoxCollider bounds include.
            get { return new Bounds(transform.position, size); }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    /// <summary>A flat box at its object's depth.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get { return new Bounds(transform.position, size); }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>The nearest active collider whose bounds the ray enters within the distance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                Bounds b = c.bounds;
                float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    // near starts at 0, so a ray starting inside a box hits it at distance 0,
                    // unlike Unity, which does not report colliders the ray starts inside; only
                    // collider is filled in the hit.
                    near = d[i] == 0 ? (o[i] < min[i] || o[i] > max[i] ? far + 1 : near) : System.Math.Max(near, System.Math.Min(t1, t2));
                    far = d[i] == 0 ? far : System.Math.Min(far, System.Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    hitInfo.collider = c;
                    maxDistance = near;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Engine.Active().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        /// <summary>One world unit a pixel; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Only the camera's position is added, with no projection, unlike Unity, which maps
            // the point through the camera's projection.
            return transform.position + position;
        }
    }
}
