// Stand-in for the Unity engine, which can't run here: only the members that the game's code calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// True for any non-null reference here; Unity's operator also gives false for a destroyed
		/// object.
		/// </summary>
		public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null);

		public static GameObject Instantiate(GameObject original)
		{
			GameObject clone = new GameObject(original.name + "(Clone)");
			foreach(Component component in original.m_components)
			{
				// No Awake is sent to these copies, unlike Unity, which runs Awake on an
				// instantiated active object's components.
				Component copy = (Component)component.MemberwiseClone();
				copy.gameObject = clone;
				clone.m_components.Add(copy);
			}

			return clone;
		}

		internal void SendAwake()
		{
			MethodInfo awake = GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(awake != null)
				awake.Invoke(this, null);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.name = name;
			component.gameObject = this;
			m_components.Add(component);
			component.SendAwake();
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach(Component component in m_components)
			{
				if(component is T found)
					return found;
			}

			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			T obj = new T();
			obj.SendAwake();
			return obj;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}
}
