using System;
using UnityEngine;

/// <summary>
/// The live instance, else one found in the scene, else one made from the prefab that [Prefab]
/// names (the type name when empty), else a new object; it is kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
				if (_instance == null) {
					PrefabAttribute prefab = Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute)) as PrefabAttribute;
					string name = prefab == null || prefab.Name == string.Empty ? typeof(T).Name : prefab.Name;
					GameObject original = prefab == null ? null : Resources.Load<GameObject>(name);
					GameObject go = original == null ? new GameObject(name) : Instantiate(original);
					go.name = name;
					_instance = go.GetComponent<T>();
					if (_instance == null) {
						_instance = go.AddComponent<T>();
					}
				}
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
}
