// A plain stand-in for the Unity engine: the components and types the scripts use. There is no
// drawing and no sound; each holds the values it is given.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class ScriptableObject : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic, Kinematic, Static
    }

    /***Moved each fixed step by the Engine***/
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public int sortingOrder;
    }

    /***Keeps every trigger it is set***/
    public class Animator : Behaviour
    {
        public List<string> triggers;

        /// <summary>
        /// Only records the name. Unlike Unity, no animation state changes and the trigger is never
        /// consumed.
        /// </summary>
        public void SetTrigger(string name)
        {
            (triggers ??= new List<string>()).Add(name);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only sets isPlaying and plays nothing. Unlike Unity, isPlaying stays true after a clip
        /// that does not loop would have ended, until Stop is called.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /***The scene is built at the end of the frame***/
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }

        /***The host registers how each scene is built***/
        public static void Register(string sceneName, System.Action build)
        {
            Engine.scenes[sceneName] = build;
        }
    }
}
