// Stand-in for the Unity engine's assets and media (Texture2D, Sprite, TextAsset, Resources,
// AudioClip, AudioSource, Camera, SpriteRenderer) and its inspector attributes. Not Unity: only
// what the game's scripts and the start call. PNG and JPEG go through StbImageSharp.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum FilterMode { Point }

    public enum SpriteMeshType { FullRect }

    /// <summary>Pixels in the engine's order: the first row is the bottom row of the image.</summary>
    public class Texture2D : Object
    {
        Color[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }
        public FilterMode filterMode { get; set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public void Apply() { }

        public bool LoadImage(byte[] data)
        {
            ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, textureRect = rect, name = texture.name };

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) =>
            Create(texture, rect, pivot, pixelsPerUnit);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Reads Application.dataPath/Resources: .png as a texture or sprite, .xml or .txt as text.</summary>
    public static class Resources
    {
        static Object FromFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (file.EndsWith(".png"))
            {
                var texture = new Texture2D(2, 2) { name = name };
                texture.LoadImage(File.ReadAllBytes(file));
                return type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 100) : texture;
            }
            return type == typeof(Sprite) || type == typeof(Texture2D) ? null : new TextAsset { name = name, text = File.ReadAllText(file) };
        }

        public static Object Load(string path) => Load<Object>(path);

        public static T Load<T>(string path) where T : Object
        {
            foreach (string extension in new[] { ".png", ".xml", ".txt" })
            {
                string file = Application.dataPath + "/Resources/" + path + extension;
                if (File.Exists(file) && FromFile(file, typeof(T)) is T found) return found;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            string folder = Application.dataPath + "/Resources/" + path;
            if (Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder))
                    if (FromFile(file, typeof(T)) is T item) found.Add(item);
            return found.ToArray();
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays nothing aloud; a clip counts as playing for its length in game time.</summary>
    public class AudioSource : MonoBehaviour
    {
        double startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying => clip != null && Engine.time - startedAt < clip.length;

        public void Play() => startedAt = Engine.time;
    }

    public class Camera : MonoBehaviour
    {
        public static Camera main => Array.Find(Engine.behaviours.ToArray(), b => b is Camera && b.gameObject.activeInHierarchy) as Camera;

        // One world unit a screen pixel, the origin at the centre of the screen.
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0);
    }

    public class SpriteRenderer : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Vector2 size { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
