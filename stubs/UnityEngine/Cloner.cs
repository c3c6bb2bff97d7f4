// Stand-in for the Unity engine: the copy that Object.Instantiate makes (objects, children, components and their
// serialized fields by value; references into the copied tree point at the copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original is GameObject || original is Component)
			{
				GameObject src = original as GameObject ?? ((Component)original).gameObject;
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				GameObject copy = CopyTree(src, map);
				copy.m_Name = src.m_Name + "(Clone)";
				foreach (KeyValuePair<Object, Object> kv in map)
					if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
				if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
				copy.RefreshTree();
				return map[original];
			}
			// Other objects are duplicated by MemberwiseClone, so reference fields such as
			// Material's m_Props stay shared with the original, while Unity's copy owns its own
			// data.
			Object o = (Object)MemberwiseCloneOf(original);
			o.m_Name = original.m_Name + "(Clone)";
			return o;
		}
		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object MemberwiseCloneOf(object o) => s_MemberwiseClone.Invoke(o, null);

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.m_Name, false) { isPlaceholder = src.isPlaceholder, tag = src.tag, layer = src.layer };
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = go;
				go.m_Components.Add(cc);
				if (cc is MonoBehaviour mb) FrameLoop.s_Behaviours.Add(mb);
				map[c] = cc;
			}
			foreach (Transform child in st.m_Children)
			{
				if (child.m_Destroyed) continue;
				GameObject cg = CopyTree(child.m_GameObject, map);
				cg.transform.m_Parent = t;
				t.m_Children.Add(cg.transform);
			}
			return go;
		}

		static bool IsEngineSide(Type t)
		{
			string a = t.Assembly.GetName().Name;
			return a == "UnityEngine" || a == "NGUI" || a == "EasyTouch";
		}
		// the fields the engine keeps: on the game's classes public or [SerializeField] ones; on the stand-ins' classes all
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (IsEngineSide(t) || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) yield return f;
				}
		}
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				object v = f.GetValue(src);
				if (TryCopy(v, f.FieldType, map, 0, IsEngineSide(f.DeclaringType), out object copy)) f.SetValue(dst, copy);
			}
		}
		static bool TryCopy(object v, Type type, Dictionary<Object, Object> map, int depth, bool engineSide, out object copy)
		{
			copy = v;
			// A null value stays null in the copy; Unity's serializer turns a null string into an
			// empty one and a null [Serializable] class field into a new instance.
			if (v == null || type.IsPrimitive || type.IsEnum || v is string) return true;
			if (v is Object o) { if (map.TryGetValue(o, out Object m)) copy = m; return true; }
			if (type.IsValueType) return true;
			if (depth > 7) return false;
			if (v is Array arr)
			{
				Type et = type.GetElementType();
				Array na = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++)
					if (TryCopy(arr.GetValue(i), et, map, depth + 1, engineSide, out object e)) na.SetValue(e, i); else return false;
				copy = na;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				IList nl = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v)
					if (TryCopy(item, et, map, depth + 1, engineSide, out object e)) nl.Add(e); else return false;
				copy = nl;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass && !type.IsAbstract || engineSide && !(v is IEnumerable))
			{
				// Uses the value's runtime type, whereas Unity, without SerializeReference, copies
				// a [Serializable] field as its declared type.
				object n = RuntimeHelpers.GetUninitializedObject(v.GetType());
				foreach (FieldInfo f in AllFields(v.GetType(), engineSide || IsEngineSide(v.GetType())))
					if (TryCopy(f.GetValue(v), f.FieldType, map, depth + 1, engineSide, out object e)) f.SetValue(n, e);
				copy = n;
				return true;
			}
			return false;
		}
		static IEnumerable<FieldInfo> AllFields(Type type, bool all)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (all || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
		}
	}
}
