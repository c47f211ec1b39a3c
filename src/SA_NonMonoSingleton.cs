using UnityEngine;

public abstract class SA_NonMonoSingleton <T> where T : SA_NonMonoSingleton<T>, new() {

	private static T _Instance;
	
	protected SA_NonMonoSingleton() {}  // guarantee this will be always a singleton only - can't use the constructor!

	/// <summary>
	/// Created lazily on first access; T needs a public parameterless constructor.
	/// </summary>
	public static T Instance {
		get {
			if(_Instance == null) {
				_Instance = new T();
			}

			return _Instance;
		}
	}
	
}
