// Stand-in for UnityEngine's renderers, sprites, text meshes, textures, materials, shaders and particles: they hold their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A renderer gets its bounds by passing a local rectangle to StandInBounds, which transforms
    /// the rectangle's four corners and boxes them. A SpriteRenderer takes that rectangle from a
    /// size that was set, or else from its sprite. A sprite's local bounds are its rect divided by
    /// pixelsPerUnit, shifted by the pivot. For example, 200 by 100 pixels at 100 per unit with
    /// pivot (0, 0) gives size 2 by 1 centred at (1, 0.5). A material keeps its set values in a
    /// dictionary, which the copy constructor duplicates.
    /// </summary>
    public enum LineTextureMode
    {
        Tile = 1
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public enum ParticleSystemScalingMode
    {
        Local = 1,
        Shape = 2
    }

    // World-space box of a flat shape given in the transform's local space.
    internal static class StandInBounds
    {
        public static Bounds FromLocalRect(Transform transform, Vector2 localCenter, Vector2 localSize)
        {
            if (transform == null)
            {
                return new Bounds(localCenter, localSize);
            }
            Vector2 half = localSize * 0.5f;
            Vector3 first = transform.TransformPoint(localCenter - half);
            Bounds b = new Bounds(first, Vector3.zero);
            b.Encapsulate(transform.TransformPoint(localCenter + new Vector2(half.x, -half.y)));
            b.Encapsulate(transform.TransformPoint(localCenter + half));
            b.Encapsulate(transform.TransformPoint(localCenter + new Vector2(-half.x, half.y)));
            return b;
        }

        public static Bounds FromLocalPoints(Transform transform, IEnumerable<Vector2> points)
        {
            bool any = false;
            Bounds b = new Bounds(transform == null ? Vector3.zero : transform.position, Vector3.zero);
            foreach (Vector2 p in points)
            {
                Vector3 w = transform == null ? (Vector3)p : transform.TransformPoint(p);
                if (any)
                {
                    b.Encapsulate(w);
                }
                else
                {
                    b = new Bounds(w, Vector3.zero);
                    any = true;
                }
            }
            return b;
        }
    }

    public class Renderer : Component
    {
        private Material m_Material;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        // A renderer in a scene always has a material: a blank one is made on first use.
        public Material sharedMaterial
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material() { name = "Default-Material" };
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        public Material material
        {
            // This returns the shared material itself, unlike Unity, where the first read of
            // material gives this renderer its own copy.
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        // Without a shape of its own, a renderer is a point at its transform.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform == null ? Vector3.zero : transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        private Vector2 m_Size = Vector2.one;
        private bool m_SizeSet;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // A size given here (a sliced or tiled renderer) sets the bounds; otherwise the sprite does.
        public Vector2 size
        {
            get { return m_SizeSet || sprite == null ? m_Size : (Vector2)sprite.bounds.size; }
            set
            {
                m_Size = value;
                m_SizeSet = true;
            }
        }

        public override Bounds bounds
        {
            get
            {
                if (m_SizeSet)
                {
                    Vector2 pivot = sprite == null ? new Vector2(0.5f, 0.5f) : sprite.normalizedPivot;
                    Vector2 center = new Vector2((0.5f - pivot.x) * m_Size.x, (0.5f - pivot.y) * m_Size.y);
                    return StandInBounds.FromLocalRect(transform, center, m_Size);
                }
                if (sprite != null)
                {
                    Bounds local = sprite.bounds;
                    return StandInBounds.FromLocalRect(transform, local.center, local.size);
                }
                return base.bounds;
            }
        }
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public LineTextureMode textureMode { get; set; }

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        // Like Unity, sets as many points as positionCount allows.
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }
    }

    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public struct CombineInstance
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Texture : Object
    {
        // Blank art is 100 by 100 pixels: one world unit at the default 100 pixels per unit.
        private int m_Width = 100;
        private int m_Height = 100;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        /// <summary>
        /// This copies nothing, unlike Unity, which reads pixels from the active render target into
        /// this texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        // Nothing is drawn, so there is no picture to encode.
        public byte[] EncodeToPNG()
        {
            return new byte[0];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture()
        {
        }

        /// <summary>
        /// The depth argument is dropped; Unity uses it for the bit depth of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        // A blank sprite: 100 by 100 pixels, pivot in the centre, one world unit wide.
        public Sprite()
        {
            rect = new Rect(0f, 0f, 100f, 100f);
            pixelsPerUnit = 100f;
            normalizedPivot = new Vector2(0.5f, 0.5f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.rect = rect;
            s.normalizedPivot = pivot;
            s.pixelsPerUnit = pixelsPerUnit;
            s.name = texture == null ? "" : texture.name;
            return s;
        }

        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        internal Vector2 normalizedPivot { get; private set; }

        // Local bounds: the rect in world units, shifted by the pivot.
        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 center = new Vector2((0.5f - normalizedPivot.x) * size.x, (0.5f - normalizedPivot.y) * size.y);
                return new Bounds(center, size);
            }
        }
    }

    public class Shader : Object
    {
        // Every shader "exists": a blank one named as asked.
        public static Shader Find(string name)
        {
            // Unity instead returns null for a shader name it cannot find.
            return new Shader() { name = name };
        }
    }

    public class Material : Object
    {
        private Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                shader = source.shader;
                m_Values = new Dictionary<string, object>(source.m_Values);
            }
        }

        public Shader shader { get; set; }

        public void SetTextureScale(string name, Vector2 value) { m_Values[name + "_ST.scale"] = value; }
    }

    // Play and Stop act on the child systems too, as Unity's do by default.
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public ParticleSystemScalingMode scalingMode { get; set; }

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.isPlaying = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.isPlaying = false;
            }
        }
    }
}
