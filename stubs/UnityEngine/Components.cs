// Stand-in for the Unity engine (UnityEngine): camera, drawing, sound and animation components. With
// no rendering or sound here, they hold what is set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Host.Active<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        /// <summary>
        /// A ray into the scene from the world point under that screen point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2 / Screen.height;
            Vector3 offset = new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, 0);
            return new Ray { origin = transform.position + offset, direction = new Vector3(0, 0, 1) };
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    /// <summary>
    /// Each renderer has a material of its own, copies of a prefab's too.
    /// </summary>
    public class Renderer : Component
    {
        public Material material = new Material();

        internal override Component CopyTo(GameObject owner)
        {
            Renderer copy = (Renderer)base.CopyTo(owner);
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    /// <summary>
    /// Keeps the bool parameters that drive the panels' animations.
    /// </summary>
    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// played lists the clips started on it, in order, for the host to read.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            played.Add(clip);
        }
    }

    /// <summary>
    /// A blank placeholder stands in for missing art: every pixel is clear.
    /// </summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }

        public Color GetPixel(int x, int y)
        {
            return new Color();
        }
    }
}
