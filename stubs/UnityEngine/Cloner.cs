// Stand-in for Unity's Instantiate: a deep copy of a hierarchy's serialized state, references into
// the copied hierarchy pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly object Skip = new object();

		internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : original as GameObject;
			// An object that is neither a GameObject nor a Component comes back as the same object
			// in this stub, unlike Unity, which returns a new copy of it, such as of a
			// ScriptableObject.
			if (source == null)
				return original;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(source, map, pairs);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields(p.Key, p.Value, map);

			Transform t = clone.transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.children.Add(t);
			}
			if (position.HasValue)
				t.position = position.Value;
			else if (parent == null)
				t.m_LocalPosition = source.transform.position;
			if (rotation.HasValue)
				t.rotation = rotation.Value;
			else if (parent == null)
				t.m_LocalRotation = source.transform.rotation;

			MarkInScene(clone);
			if (parent == null)
				EngineHost.AddRoot(clone);
			if (clone.activeInHierarchy)
				EngineHost.SendActivation(clone, true);
			return component != null ? (Object)map[component] : clone;
		}

		static void MarkInScene(GameObject go)
		{
			go.isAsset = false;
			foreach (Transform child in go.transform.children)
				MarkInScene(child.gameObject);
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.name, true);
			go.tag = source.tag;
			go.layer = source.layer;
			if (!source.activeSelf)
				go.SetActive(false);
			if (source.transform is RectTransform)
				go.SetTransform(new RectTransform());
			map[source] = go;
			foreach (Component c in source.components)
			{
				Component copy = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform))
				{
					copy.m_GameObject = go;
					go.components.Add(copy);
				}
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map, pairs);
				childCopy.transform.m_Parent = go.transform;
				go.transform.children.Add(childCopy.transform);
			}
			return go;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Cloner).Assembly; }

		// Game scripts copy what Unity serializes (public or [SerializeField] fields); the stand-in's
		// own components copy all their state but the bookkeeping marked [NonSerialized].
		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool all = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Readonly fields are not skipped, so a public readonly field of a game script
					// is copied here, though Unity does not serialize readonly fields and would
					// leave the clone's own value.
					if (f.IsNotSerialized || f.IsLiteral)
						continue;
					if (!all && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					object value = CloneValue(f.GetValue(source), map, all);
					if (value != Skip)
						f.SetValue(target, value);
				}
			}
		}

		static object CloneValue(object value, Dictionary<Object, Object> map, bool all)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = value.GetType();
			if (type.IsValueType || value is string)
				return value;
			if (value is Delegate)
				return all ? value : Skip;
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object v = CloneValue(source.GetValue(i), map, all);
					copy.SetValue(v == Skip ? null : v, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object v = CloneValue(item, map, all);
					copy.Add(v == Skip ? null : v);
				}
				return copy;
			}
			if (value is IDictionary)
			{
				if (!all)
					return Skip;
				IDictionary copy = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in (IDictionary)value)
					copy[e.Key] = CloneValue(e.Value, map, all);
				return copy;
			}
			if (type.IsSerializable || (all && IsEngineType(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null))
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return all ? value : Skip;
		}
	}
}
