// Stand-in for Unity's animation, audio, particles, renderers, textures and webcams. Not the real
// engine: nothing is drawn or heard; the Animator keeps its parameters and runs its clips' events,
// sounds played are printed, particles keep their emission, a screen capture is a blank image and
// the device has a front and a back camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string tag;
        public bool IsTag(string tag) { return this.tag == tag; }
    }

    /// <summary>
    /// Keeps bools, integers and triggers. The current state is the last trigger for a second, else
    /// Talk while Speak is set, else the name of a bool that is set, else Idle. An event added under a
    /// parameter calls its function on the object's scripts the next frame after that trigger is set
    /// or that bool turns true, as the events of the clip that then starts would.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        string lastTrigger;
        float triggerTime = float.NegativeInfinity;
        readonly Dictionary<string, (string function, int argument)> events = new Dictionary<string, (string, int)>();

        public void AddEvent(string parameter, string function, int argument) { events[parameter] = (function, argument); }
        void RunEvent(string name)
        {
            if (!events.TryGetValue(name, out var e)) return;
            Engine.Later(() =>
            {
                if (this == null) return;
                foreach (var script in gameObject.GetComponents<MonoBehaviour>()) script.GetType().GetMethod(e.function)?.Invoke(script, new object[] { e.argument });
            });
        }
        public void SetBool(string name, bool value) { if (value && !GetBool(name)) RunEvent(name); bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { return ints.TryGetValue(name, out var v) ? v : 0; }
        public void SetTrigger(string name) { lastTrigger = name; triggerTime = Time.time; RunEvent(name); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string tag = "Idle";
            if (Time.time - triggerTime < 1) tag = lastTrigger;
            else if (GetBool("Speak")) tag = "Talk";
            else if (bools.Any(b => b.Value)) tag = bools.First(b => b.Value).Key;
            return new AnimatorStateInfo { tag = tag };
        }
    }

    public class AudioClip : Object
    {
        public float length = 1;
        public AudioClip(string name, float length = 1) { this.name = name; this.length = length; }
    }

    /// <summary>Prints each clip it plays; it is playing for the clip's length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float playingUntil = float.NegativeInfinity;

        public bool isPlaying { get { return Time.time < playingUntil; } }
        public void Play() { if (clip != null) Start(clip); }
        public void PlayOneShot(AudioClip clip) { Start(clip); }
        void Start(AudioClip played)
        {
            playingUntil = Math.Max(playingUntil, Time.time + played.length);
            Console.WriteLine("sound: " + played.name + (volume == 0 ? " (muted)" : ""));
        }
    }

    public class ParticleSystem : Component
    {
        float rateMin = 10, rateMax = 10;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
        }

        /// <summary>Like Unity's, a handle that writes through to its particle system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime
            {
                get { return new MinMaxCurve { constantMin = system.rateMin, constantMax = system.rateMax }; }
                set { system.rateMin = value.constantMin; system.rateMax = value.constantMax; }
            }
        }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGB24 }

    /// <summary>An image of blank (black) pixels: there is no renderer whose frame it could read.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; name = "Texture2D"; }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }

        /// <summary>The image as a PNG file's bytes (8-bit RGB, no filter).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            Put(header, 0, (uint)width); Put(header, 4, (uint)height);
            header[8] = 8; header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Put(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            Put(tail, 0, ~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite("Capture"); }
    }

    public struct WebCamDevice
    {
        public string name;
        public bool isFrontFacing;
    }

    /// <summary>A feed from one of the device's cameras; it reports playing, paused or stopped.</summary>
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices
        {
            get { return new[] { new WebCamDevice { name = "Front Camera", isFrontFacing = true }, new WebCamDevice { name = "Back Camera" } }; }
        }

        public string deviceName;
        public bool isPlaying { get; private set; }
        public WebCamTexture(string deviceName) { this.deviceName = deviceName; name = deviceName; }
        public void Play() { isPlaying = true; Console.WriteLine("camera: " + deviceName + " playing"); }
        public void Pause() { isPlaying = false; Console.WriteLine("camera: " + deviceName + " paused"); }
        public void Stop() { isPlaying = false; }
    }
}
