// Stand-in for UnityEngine's textures, camera, audio, Animator and renderers. There is no
// renderer or sound device: pixels live in memory (PNG/JPG through the Stb packages), the screen
// reads blank, and audio, animation and renderers keep only their state.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32, RGB24, RGBA32 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// Format and mipmap are ignored here. Every texture stores four bytes per pixel in RGBA
        /// order, whatever format is asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        /// <summary>
        /// Each read builds a new 4x4 texture, so two reads never give the same object. Unity
        /// returns one shared built-in texture.
        /// </summary>
        public static Texture2D whiteTexture
        {
            get
            {
                Texture2D t = new Texture2D(4, 4) { name = "white" };
                for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = 255;
                return t;
            }
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            pixels = image.Data;
            return true;
        }

        /// <summary>The screen is blank: the rectangle reads as opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                {
                    int i = ((y + destY) * width + x + destX) * 4;
                    pixels[i] = pixels[i + 1] = pixels[i + 2] = 0;
                    pixels[i + 3] = 255;
                }
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            MemoryStream stream = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        public byte[] EncodeToJPG()
        {
            MemoryStream stream = new MemoryStream();
            new ImageWriter().WriteJpg(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 75);
            return stream.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                return null;
            }
        }

        /// <summary>No renderer: nothing is drawn.</summary>
        public void Render() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, since no playback time passes here. In Unity it turns
        /// false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip oneShot) { isPlaying = oneShot != null; }
        public void Stop() { isPlaying = false; }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        public bool IsName(string name) { return name == "Empty"; }
    }

    public struct AnimatorTransitionInfo { }

    /// <summary>
    /// Parameters and layer weights. Every layer stays in a state named "Empty"; its
    /// normalizedTime counts seconds since the layer's last Play or last change of an int parameter.
    /// </summary>
    public class Animator : Behaviour
    {
        public int layerCount = 1;
        public readonly SortedDictionary<string, int> ints = new SortedDictionary<string, int>();
        public readonly SortedDictionary<string, bool> bools = new SortedDictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        readonly Dictionary<int, float> layerStart = new Dictionary<int, float>();

        public void SetInteger(string name, int value)
        {
            int old;
            if (ints.TryGetValue(name, out old) && old == value) return;
            ints[name] = value;
            layerStart.Clear();
            for (int i = 0; i < layerCount; i++) layerStart[i] = Time.time;
        }

        public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetLayerWeight(int layer, float weight) { weights[layer] = weight; }
        public float GetLayerWeight(int layer) { float v; return weights.TryGetValue(layer, out v) ? v : (layer == 0 ? 1f : 0f); }

        public void Play(int stateHash) { layerStart[0] = Time.time; }
        public void Play(string stateName) { layerStart[0] = Time.time; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            if (layer >= layerCount) throw new IndexOutOfRangeException("Invalid Layer Index " + layer);
            float start;
            if (!layerStart.TryGetValue(layer, out start)) start = 0f;
            return new AnimatorStateInfo { normalizedTime = Time.time - start };
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layer) { return new AnimatorTransitionInfo(); }
    }

    public class Rigidbody : Component { }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
        public Vector2 GetTextureOffset(string property) { Vector2 v; return offsets.TryGetValue(property, out v) ? v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material mMaterial;
        /// <summary>
        /// The first read makes a new, empty Material. Unity's material instead gives a copy of the
        /// renderer's shared material.
        /// </summary>
        public Material material { get { return mMaterial ?? (mMaterial = new Material()); } set { mMaterial = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
