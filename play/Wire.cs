// The start's scene-building helpers: objects, components, and the fields the scenes would fill.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Wire
{
	/// <summary>
	/// Fill uses the component stored under a field's exact type instead of building one; sharing
	/// another component of that type replaces it.
	/// </summary>
	public static readonly Dictionary<Type, Component> Shared = new Dictionary<Type, Component>();

	public static GameObject Obj(string name, Transform parent = null, int layer = -1)
	{
		GameObject go = new GameObject(name);
		// A root object is left inactive, and a child keeps its local placement under the parent.
		if (parent == null)
			go.SetActive(false);
		else
			go.transform.SetParent(parent, false);
		// A layer of 0 or more wins; otherwise the object takes the parent's layer, or 0 when
		// there is no parent.
		go.layer = layer >= 0 ? layer : parent != null ? parent.gameObject.layer : 0;
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, int layer = -1) where T : Component
	{
		return Obj(name, parent, layer).AddComponent<T>();
	}

	public static T Share<T>(T c) where T : Component
	{
		Shared[typeof(T)] = c;
		return c;
	}

	static bool IsNull(object v)
	{
		// Destroyed Unity objects compare equal to null, so fields holding them count as empty and
		// get refilled.
		return v == null || (v is UnityEngine.Object o && o == null);
	}

	public static void Fill(Component c, int depth = 2, Transform under = null)
	{
		Transform at = under != null ? under : c.transform;
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
				continue;
			if (f.IsInitOnly || f.GetCustomAttribute<HideInInspector>() != null || !IsNull(f.GetValue(c)))
				continue;
			Type t = f.FieldType;
			if (t == typeof(GameObject))
				f.SetValue(c, Obj(f.Name, at));
			else if (t == typeof(Transform))
				f.SetValue(c, Obj(f.Name, at).transform);
			else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface) {
				if (Shared.TryGetValue(t, out Component s)) {
					f.SetValue(c, s);
					continue;
				}
				Component made = Obj(f.Name, at).AddComponent(t);
				f.SetValue(c, made);
				// With the default depth of 2, children are filled with 1 and grandchildren with
				// 0, which are built but not filled further; nested objects go under each new
				// component's own transform.
				if (depth > 0)
					Fill(made, depth - 1);
			}
		}
	}
}
