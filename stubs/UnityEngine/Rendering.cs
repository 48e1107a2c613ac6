// Stand-in for Unity's camera, renderers, colliders, sound, animation and textures. There is no
// screen, sound device or animation system: clips play for the length the host gave them, the
// screen reads back blank, and textures encode to real PNG and JPG bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float fieldOfView = 60f;
        public static Camera main
        {
            get { return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            float half = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f), h = Screen.height / 2f;
            var local = new Vector3((position.x - Screen.width / 2f) / h * half, (position.y - h) / h * half, 1f);
            // The ray starts at the camera's own position, unlike Unity, where it starts on the
            // near clip plane.
            return new Ray(transform.position, transform.TransformDirection(local));
        }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[1];
        /// <summary>
        /// Unity hands out this renderer's own material instances. The stub copies only the array
        /// and keeps the same Material objects, so a change to one reaches every renderer that
        /// shares it.
        /// </summary>
        public Material[] materials { get { return (Material[])sharedMaterials.Clone(); } }
        public Material sharedMaterial { get { return sharedMaterials.FirstOrDefault(); } set { sharedMaterials = new[] { value }; } }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class AudioSource : Behaviour
    {
        // placeholder art: how long the clip plays
        public float clipLength = 1f;
        public float volume = 1f;
        private bool playing;
        private float startTime;
        public bool isPlaying { get { return playing && Time.time < startTime + clipLength; } }
        public void Play() { playing = true; startTime = Time.time; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class Animation : Behaviour
    {
        // placeholder art: each clip's length
        public Dictionary<string, float> clips = new Dictionary<string, float>();
        public string current;
        private float endTime;
        public bool isPlaying { get { return current != null && Time.time < endTime; } }
        public void CrossFade(string animation)
        {
            float length;
            current = animation;
            endTime = Time.time + (clips.TryGetValue(animation, out length) ? length : 0f);
        }
    }

    public static class GL
    {
        public static void SetRevertBackfacing(bool revertBackFaces) { Engine.RevertBackfacing = revertBackFaces; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        // RGBA, 4 bytes a pixel
        internal byte[] pixels;
        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// The format and mipmap arguments are ignored, so pixels stay four bytes each. A texture
        /// made as RGB24 still encodes with an alpha channel.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        void Resize(int w, int h) { width = w; height = h; pixels = new byte[w * h * 4]; }

        // the screen is blank: there is no renderer
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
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
        public byte[] EncodeToPNG() { return Encode(false); }
        public byte[] EncodeToJPG() { return Encode(true); }
        byte[] Encode(bool jpg)
        {
            var stream = new MemoryStream();
            var writer = new StbImageWriteSharp.ImageWriter();
            if (jpg) writer.WriteJpg(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 75);
            else writer.WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }
        internal bool LoadImage(byte[] data)
        {
            var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width; height = image.Height; pixels = image.Data;
            return true;
        }
    }

    // loads file:// addresses at once
    public class WWW : YieldInstruction, IDisposable
    {
        private byte[] bytes;
        public bool isDone { get { return true; } }
        public WWW(string url)
        {
            try { bytes = File.ReadAllBytes("/" + url.Substring("file://".Length).TrimStart('/')); }
            catch (IOException) { }
        }
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(8, 8);
                if (bytes != null) tex.LoadImage(bytes);
                return tex;
            }
        }
        public void Dispose() { }
    }
}
