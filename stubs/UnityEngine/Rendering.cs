// Stand-in for Unity's rendering side (Shader, Texture, RenderTexture, Material, Graphics, Renderer,
// TrailRenderer, ParticleSystem, Animator, AudioClip, CanvasGroup, Camera; Unity's engine is not
// available here). Nothing is drawn: materials, renderers and effects keep what is set on them,
// Blit records the material that a render texture was made through, and the camera has a simple
// perspective projection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            lock (s_Shaders)
            {
                Shader s;
                if (!s_Shaders.TryGetValue(name, out s))
                {
                    // Any name, even one that names no shader, gets a new shader that is kept and
                    // returned on later calls, whereas Unity's Shader.Find returns null for a
                    // shader it cannot find.
                    s = new Shader { name = name };
                    s_Shaders[name] = s;
                }
                return s;
            }
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        public int depth;

        /// <summary>The material that the last blit into this texture went through (null: a plain copy).</summary>
        public Material material;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? string.Empty : shader.name;
            m_Colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.m_Floats)
            {
                m_Floats[p.Key] = p.Value;
            }
            foreach (var p in source.m_Colors)
            {
                m_Colors[p.Key] = p.Value;
            }
            foreach (var p in source.m_Vectors)
            {
                m_Vectors[p.Key] = p.Value;
            }
            foreach (var p in source.m_Textures)
            {
                m_Textures[p.Key] = p.Value;
            }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float v;
            return m_Floats.TryGetValue(name, out v) ? v : 0f;
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color v;
            return m_Colors.TryGetValue(name, out v) ? v : default(Color);
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Vectors[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            return m_Vectors.TryGetValue(name, out v) ? v : Vector4.zero;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Textures[name] = value;
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            Blit(source, dest, null);
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            if (dest == null)
            {
                return;
            }
            // No pixels are drawn: only the material is recorded on dest, and a null dest does
            // nothing, whereas Unity draws into dest and, with a null dest, draws to the screen.
            dest.material = mat;
        }
    }

    public class Renderer : Component
    {
        // Instantiate gives a clone its own copy of this material (an engine type's Material field).
        Material m_Material;

        /// <summary>This renderer's own material, made on first use from the Standard shader.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(Shader.Find("Standard"));
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public int clearCount;

        public void Clear()
        {
            // Only counts the call; the trail's points are not removed as Unity removes them.
            clearCount++;
        }
    }

    public class ParticleSystem : Component
    {
        MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>A view on its system: setting a property changes the system itself.</summary>
        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxGradient startColor
            {
                get { return m_System.m_StartColor; }
                set { m_System.m_StartColor = value; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }

    public class Animator : Behaviour
    {
        public string lastTrigger;
        public int triggerCount;

        public void SetTrigger(string name)
        {
            // Only records the name and counts the call, whereas Unity sets a trigger parameter
            // that the animator's state machine consumes and that drives its transitions.
            lastTrigger = name;
            triggerCount++;
        }
    }

    public class AudioClip : Object
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        float m_Aspect = -1f;

        /// <summary>The frame that the last rendered frame's effects made.</summary>
        [NonCopied] public RenderTexture lastFrame;

        /// <summary>The first enabled camera on an active live object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                List<GameObject> objects = Engine.Objects;
                for (int i = 0; i < objects.Count; i++)
                {
                    GameObject go = objects[i];
                    if (go.tag != "MainCamera" || !go.isLive || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
            set { m_Aspect = value; }
        }

        float TanHalf
        {
            get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        /// <summary>Viewport x and y (0..1 across the view) and z, the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.worldToLocalMatrix.MultiplyPoint3x4(position);
            float th = TanHalf;
            return new Vector3(0.5f + p.x / (p.z * th * aspect) * 0.5f, 0.5f + p.y / (p.z * th) * 0.5f, p.z);
        }

        /// <summary>A camera-space point of the pixel at camera-space depth z.</summary>
        Vector3 ScreenToCamera(Vector3 screen, float z)
        {
            float th = TanHalf;
            float vx = screen.x / Screen.width * 2f - 1f, vy = screen.y / Screen.height * 2f - 1f;
            return new Vector3(vx * th * aspect * z, vy * th * z, z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Matrix4x4 toWorld = transform.localToWorldMatrix;
            Vector3 origin = transform.position;
            // The ray starts at the camera's own position, whereas Unity starts it on the camera's
            // near clip plane; its direction points through the pixel at camera-space depth 1.
            return new Ray(origin, toWorld.MultiplyPoint3x4(ScreenToCamera(position, 1f)) - origin);
        }

        /// <summary>The world point of the pixel at position.z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.localToWorldMatrix.MultiplyPoint3x4(ScreenToCamera(position, position.z));
        }

        /// <summary>
        /// After LateUpdate: each enabled camera on an active live object runs the OnRenderImage of
        /// the enabled behaviours on its object, in component order, each one's output the next one's input.
        /// </summary>
        internal static void RenderAll()
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.isLive || !go.activeInHierarchy)
                {
                    continue;
                }
                var cam = go.GetComponent<Camera>();
                if (cam == null || !cam.enabled)
                {
                    continue;
                }
                RenderTexture src = new RenderTexture(Screen.width, Screen.height, 24);
                foreach (Component c in go.m_Components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b == null || b.m_Destroyed || !b.enabled || !b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    MethodInfo m = FindRenderImage(b.GetType());
                    if (m == null)
                    {
                        continue;
                    }
                    var dst = new RenderTexture(Screen.width, Screen.height, 24);
                    Engine.Call(b, m, new object[] { src, dst });
                    src = dst;
                }
                cam.lastFrame = src;
            }
        }

        static readonly Dictionary<Type, MethodInfo> s_RenderImage = new Dictionary<Type, MethodInfo>();

        static MethodInfo FindRenderImage(Type type)
        {
            MethodInfo found;
            if (s_RenderImage.TryGetValue(type, out found))
            {
                return found;
            }
            Type[] args = { typeof(RenderTexture), typeof(RenderTexture) };
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                found = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
            }
            s_RenderImage[type] = found;
            return found;
        }
    }
}
