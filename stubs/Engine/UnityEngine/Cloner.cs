// Stand-in for Unity's Instantiate: copies a GameObject hierarchy with its components and re-points inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		private static readonly object Skip = new object();

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if (!Object.IsAlive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (ReferenceEquals(source, null) && original is Component)
			{
				source = ((Component)original).m_GameObject;
			}
			if (ReferenceEquals(source, null))
			{
				Object copy = original.CloneAsset();
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			if (!Object.IsAlive(parent))
			{
				parent = null;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root;
			EngineLoop.s_Suppress++;
			int creatingAsset = GameObject.s_CreatingAsset;
			GameObject.s_CreatingAsset = 0;
			try
			{
				root = CopyTree(source, map, pairs);
				root.m_Name = source.m_Name + "(Clone)";
				foreach (KeyValuePair<Component, Component> pair in pairs)
				{
					CopyComponent(pair.Key, pair.Value, map);
				}
				Transform t = root.m_Transform;
				if (hasPose)
				{
					t.SetParentRaw(parent);
					t.position = position;
					t.rotation = rotation;
				}
				else if (parent != null && worldPositionStays)
				{
					Vector3 wp = source.m_Transform.position;
					Quaternion wr = source.m_Transform.rotation;
					t.SetParentRaw(parent);
					t.position = wp;
					t.rotation = wr;
				}
				else
				{
					t.SetParentRaw(parent);
				}
			}
			finally
			{
				GameObject.s_CreatingAsset = creatingAsset;
				EngineLoop.s_Suppress--;
			}
			root.RefreshActivation();
			if (original is GameObject)
			{
				return root;
			}
			object mapped;
			return map.TryGetValue(original, out mapped) ? (Object)mapped : root;
		}

		private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.m_Name);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;

			Transform st = source.m_Transform;
			Transform dt = st is RectTransform ? go.UseRectTransform() : go.m_Transform;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			RectTransform srt = st as RectTransform;
			if (!ReferenceEquals(srt, null))
			{
				RectTransform drt = (RectTransform)dt;
				drt.m_AnchorMin = srt.m_AnchorMin;
				drt.m_AnchorMax = srt.m_AnchorMax;
				drt.m_Pivot = srt.m_Pivot;
				drt.m_SizeDelta = srt.m_SizeDelta;
			}
			map[st] = dt;

			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component copy = GameObject.CreateComponent(c.GetType());
				go.Attach(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.m_Children)
			{
				GameObject childCopy = CopyTree(child.m_GameObject, map, pairs);
				childCopy.m_Transform.m_Parent = dt;
				dt.m_Children.Add(childCopy.m_Transform);
			}
			return go;
		}

		private static void CopyComponent(Component source, Component target, Dictionary<object, object> map)
		{
			Behaviour sb = source as Behaviour;
			if (!ReferenceEquals(sb, null))
			{
				((Behaviour)target).m_Enabled = sb.m_Enabled;
			}
			CopySerialized(source, target, source.GetType(), map, 0);
		}

		/** Copies the fields between the serialization hooks Unity would call. */
		private static void CopySerialized(object source, object target, Type type, Dictionary<object, object> map, int depth)
		{
			ISerializationCallbackReceiver from = source as ISerializationCallbackReceiver;
			ISerializationCallbackReceiver to = target as ISerializationCallbackReceiver;
			if (from != null)
			{
				Hook(from.OnBeforeSerialize);
			}
			CopyFields(source, target, type, map, depth);
			if (to != null)
			{
				Hook(to.OnAfterDeserialize);
			}
		}

		internal static void Hook(Action hook)
		{
			try
			{
				hook();
			}
			catch (Exception e)
			{
				EngineLoop.Report(e);
			}
		}

		/** Framework types (System.*) are walked no further: their internals are not serialized data. */
		private static bool IsFrameworkType(Type t)
		{
			return t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."));
		}

		/** True for the engine's own base classes, whose bookkeeping fields are never copied. */
		internal static bool IsCoreType(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject) || t == typeof(object);
		}

		/**
		 * Copies the serialized instance fields, base classes too: in the project's types the public and [SerializeField]
		 * ones (as Unity does), in the engine stand-in's own types every field, public or private. Copied are numbers,
		 * strings, enums, structs, engine objects (re-pointed into the copy), arrays and lists of those, [Serializable]
		 * classes (deep). Readonly, [NonSerialized], delegate and other fields keep the new object's own initial value.
		 */
		private static void CopyFields(object source, object target, Type type, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; t != null && !IsCoreType(t) && !IsFrameworkType(t); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)
						|| !(standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					{
						continue;
					}
					object value = Copy(f.GetValue(source), map, depth);
					if (!ReferenceEquals(value, Skip))
					{
						f.SetValue(target, value);
					}
				}
			}
		}

		private static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
			{
				// A null field stays null in the copy, while Unity's serializer gives the copy a
				// new instance for a null [Serializable] class field and an empty array or list
				// for a null one.
				return null;
			}
			Object uo = value as Object;
			if (!ReferenceEquals(uo, null))
			{
				object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type vt = value.GetType();
			if (vt.IsPrimitive || vt.IsEnum || value is string || value is decimal)
			{
				return value;
			}
			if (value is Delegate || depth > 10)
			{
				return Skip;
			}
			if (vt.IsValueType)
			{
				if (vt.Assembly == typeof(Object).Assembly || IsFrameworkType(vt))
				{
					return value;
				}
				object boxed = RuntimeHelpers.GetUninitializedObject(vt);
				CopyFields(value, boxed, vt, map, depth + 1);
				return boxed;
			}
			Array array = value as Array;
			if (array != null)
			{
				if (array.Rank != 1)
				{
					return Skip;
				}
				Array copy = Array.CreateInstance(vt.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object item = Copy(array.GetValue(i), map, depth + 1);
					if (ReferenceEquals(item, Skip))
					{
						return Skip;
					}
					copy.SetValue(item, i);
				}
				return copy;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(vt);
				foreach (object element in (IList)value)
				{
					object item = Copy(element, map, depth + 1);
					if (ReferenceEquals(item, Skip))
					{
						return Skip;
					}
					list.Add(item);
				}
				return list;
			}
			if (IsFrameworkType(vt))
			{
				return Skip;
			}
			if (vt.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = NewInstance(vt);
				CopySerialized(value, copy, vt, map, depth + 1);
				return copy;
			}
			return Skip;
		}

		/** A new object of a plain class: its parameterless constructor if any, else uninitialised. */
		internal static object NewInstance(Type type)
		{
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				try
				{
					return ctor.Invoke(null);
				}
				catch (TargetInvocationException)
				{
				}
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}
