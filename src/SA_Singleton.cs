/*
 * Gives each MonoBehaviour subclass one shared instance. Instance returns the cached object, or
 * else the first one found in the scene, or else a new GameObject named after the type. The static
 * fields are separate for each T.
 */
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;

	private static bool applicationIsQuitting = false;
	[System.Obsolete("instance is deprectaed, plase use Instance instaed")]
	public static T instance {
		get {
			return Instance;
		}
	}

	public static T Instance {
		get {
			if (applicationIsQuitting) {
				return null;
			}


			if (_instance == null) {
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null) {
					_instance = new GameObject().AddComponent<T>();
					_instance.gameObject.name = _instance.GetType().Name;
				} 
			}

			return _instance;
		}
	}

	public static bool HasInstance {
		get {
			return !IsDestroyed;
		}
	}


	public static bool IsDestroyed {
		get {
			if (_instance == null) {
				return true;
			} else {
				return false;
			}
		}
	}


	/// <summary>
	/// Destroying an instance clears the cache and sets the quitting flag. From then on, Instance
	/// returns null for that type instead of finding or creating another object.
	/// </summary>
	protected virtual void OnDestroy() {
		_instance = null;
		applicationIsQuitting = true;
	}

	protected virtual void OnApplicationQuit() {
		_instance = null;
		applicationIsQuitting = true;
	}
}
