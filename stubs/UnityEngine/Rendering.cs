// Stand-ins for Unity's camera, renderers, art and sound. Nothing is drawn or heard: sprites,
// materials, shaders, textures and clips are blank placeholders, and playing a sound is logged.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>The first enabled camera tagged "MainCamera" in the scene.</summary>
        public static Camera main => System.Array.Find(FindObjectsOfType<Camera>(), c => c.enabled && c.tag == "MainCamera");
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Rect rect = new Rect(100, 100);
    }

    public class Texture : Object { }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader.name; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("Audio: play " + clip?.name);
        }

        public void Stop()
        {
            isPlaying = false;
            Debug.Log("Audio: stop " + clip?.name);
        }

        public void PlayOneShot(AudioClip sound) => Debug.Log("Audio: play once " + sound?.name);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>Sizes the RectTransform to the sprite's own size.</summary>
        public void SetNativeSize()
        {
            if (sprite != null) ((RectTransform)transform).sizeDelta = sprite.rect.size;
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
