// Stand-in for UnityEngine.Object (Unity's engine is not available here): names, Unity's null for
// destroyed objects, Instantiate (whole-hierarchy clone with serialized fields) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = string.Empty;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && IsNull(this));
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Unity writes the type's full name with its namespace, for example "Main Camera
            // (UnityEngine.GameObject)"; this stub writes only the short type name, giving "Main
            // Camera (GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        public static void Destroy(Object obj)
        {
            Engine.DestroyLater(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // Unity honours DontDestroyOnLoad only for a root GameObject or a component on one
                // and logs a warning otherwise; this stub instead moves the whole hierarchy under
                // the object's root.
                SceneManagement.SceneManager.MoveToScene(go.transform.root.gameObject, Engine.DontDestroyScene);
            }
        }

        // ---- cloning ------------------------------------------------------------------------

        static Object Clone(Object original, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Unity also clones other objects such as ScriptableObjects; this stub throws for
            // anything that is not a GameObject or a component.
            if (!(original is GameObject) && !(original is Component))
            {
                throw new NotSupportedException("Only GameObjects and components are instantiated here.");
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CreateCopies(source, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, c.GetType(), map, true);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (parent == null)
            {
                SceneManagement.SceneManager.MoveToScene(copy, Engine.CreationScene());
            }
            Engine.Wake(copy);
            return (Object)map[original];
        }

        static GameObject CreateCopies(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform);
            map[source] = copy;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject cg = CreateCopies(child.gameObject, map);
                cg.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        // Unity copies public and [SerializeField] fields of serializable types; the engine's own
        // components keep all of their state.
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, bool component)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == s_EngineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonCopiedAttribute)) || f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    if (!engineType && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(to, MapValue(f.GetValue(from), map, engineType));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            // Unity serializes only structs marked [Serializable] or its own value types, and
            // never nested collections such as a list of arrays. This check accepts any struct and
            // recurses into nested arrays and lists, so such fields are copied here but left at
            // their defaults by Unity.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object MapValue(object value, Dictionary<object, object> map, bool engineType)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Material material && engineType)
            {
                return new Material(material);
            }
            if (value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (value is Array array)
            {
                Array result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(MapValue(array.GetValue(i), map, engineType), i);
                }
                return result;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(MapValue(item, map, engineType));
                }
                return list;
            }
            if (!t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(value, copy, t, map, false);
                return copy;
            }
            return value;
        }
    }

    // Engine bookkeeping that a clone must not share with its original.
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NonCopiedAttribute : Attribute
    {
    }
}
