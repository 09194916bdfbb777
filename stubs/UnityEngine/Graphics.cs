// Stand-in for the Unity engine (UnityEngine): textures, sprites, screenshots, meshes, renderers, Animator, audio. Not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SI = StbImageSharp;
using SW = StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, RGBA32 }

    // Pixels are kept row by row from the bottom, as Unity numbers them; PNG rows go from the top.
    public class Texture2D : Object
    {
        readonly int comps;
        byte[] data;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            comps = textureFormat == TextureFormat.RGB24 ? 3 : 4;
            this.width = width; this.height = height;
            data = new byte[width * height * comps];
        }

        // Copies from the active render target, which is blank: the renderer is not rebuilt.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int x0 = Math.Max(destX, 0), x1 = Math.Min(destX + (int)source.width, width);
            for (int y = Math.Max(destY, 0); y < Math.Min(destY + (int)source.height, height); y++)
                if (x1 > x0) Array.Clear(data, (y * width + x0) * comps, (x1 - x0) * comps);
        }

        public void Apply() { } // nothing to upload: no GPU

        // Decodes a PNG or JPG and takes its size, as Unity does.
        public bool LoadImage(byte[] bytes)
        {
            SI.ImageResult img;
            try { img = SI.ImageResult.FromMemory(bytes, comps == 3 ? SI.ColorComponents.RedGreenBlue : SI.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = img.Width; height = img.Height;
            data = Flip(img.Data);
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            new SW.ImageWriter().WritePng(Flip(data), width, height,
                comps == 3 ? SW.ColorComponents.RedGreenBlue : SW.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        byte[] Flip(byte[] src)
        {
            var dst = new byte[src.Length];
            int row = width * comps;
            for (int y = 0; y < height; y++) Buffer.BlockCopy(src, y * row, dst, (height - 1 - y) * row, row);
            return dst;
        }
    }

    public class Sprite : Object
    {
        readonly List<Vector2[]> shapes = new List<Vector2[]>();
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };

        // The outlines a PolygonCollider2D takes from the sprite (the importer's physics shape).
        public void OverridePhysicsShape(IList<Vector2[]> physicsShapes)
        {
            shapes.Clear();
            foreach (var s in physicsShapes) shapes.Add((Vector2[])s.Clone());
        }

        public int GetPhysicsShapeCount() => shapes.Count;

        public int GetPhysicsShape(int shapeIdx, List<Vector2> physicsShape)
        {
            physicsShape.Clear();
            physicsShape.AddRange(shapes[shapeIdx]);
            return physicsShape.Count;
        }
    }

    public static class ScreenCapture
    {
        // The screen is blank (nothing is drawn); the file is written relative to the current folder.
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false).EncodeToPNG());
            Console.WriteLine("[screenshot] " + filename);
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
        public Color[] colors;

        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
    }

    public class Material : Object { }

    public class MeshFilter : Component { public Mesh mesh; }

    public class Renderer : Component { public bool enabled = true; }

    public class MeshRenderer : Renderer { public Material material; }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = { Vector3.zero, new Vector3(0, 0, 1) };
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
    }

    // Nothing is animated: Play records the state it was asked for.
    public class Animator : Behaviour
    {
        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
    }

    public struct AnimatorStateInfo { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) Console.WriteLine("[sound] " + clip.name + " " + volumeScale.ToString(CultureInfo.InvariantCulture));
        }
    }
}
