// Stand-in for the Unity engine: the components that draw or collide (Camera, Light, Renderer,
// MeshRenderer, SpriteRenderer, TextMesh, Canvas, CanvasRenderer, colliders) and RenderSettings.
// They keep the state set on them; nothing is drawn. Cameras project orthographically.
using System;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineDriver.SceneObjects())
                {
                    if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
                    Camera c = go.GetComponentFast(typeof(Camera)) as Camera;
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        private float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            return new Vector3(Screen.width / 2f + local.x * PixelsPerUnit, Screen.height / 2f + local.y * PixelsPerUnit, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
            return transform.TransformPoint(local);
        }
    }

    public sealed class Light : Behaviour
    {
    }

    public class Renderer : Component
    {
        // A renderer of a prefab or scene object holds the material the editor gave it.
        [SerializeField] private Material m_Material;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);

        /// <summary>The renderer's own material: the shared one is copied on first use, as the engine does.</summary>
        public Material material
        {
            get
            {
                if (m_Material != null && !ownMaterial)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    ownMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                ownMaterial = false;
            }
        }

        [NonSerialized] private bool ownMaterial;

        /// <summary>Nothing is drawn, so the drawn extent is empty, at the object's position.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                ownMaterial = false;
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public float characterSize = 1f;
        public float lineSpacing = 1f;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public Color color = Color.white;
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    /// <summary>The colour and alpha the canvas would draw its graphic with.</summary>
    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
    }

    public class Collider : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public sealed class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }
}
