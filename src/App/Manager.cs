/*
 * Lazily provides one shared component per type T: the getter first looks for an existing T in the
 * loaded scenes, and if none exists it creates a new GameObject carrying T that survives scene
 * loads. Because the fields are static in a generic class, each T gets its own cached instance,
 * lock and flags. Once a self-created instance has had OnDestroy run, the getter returns null
 * instead of building another.
 */
using UnityEngine;
namespace App
{
	public abstract class Manager<T> : MonoBehaviour where T : MonoBehaviour {
		private static bool isSelfCreate = false;
		private static bool applicationIsQuitting = false;
		private static object _lock = new object();

		public static  T instance {
			get {
				// Both flags must be set, so a manager that was found in the scene rather than
				// created here is still looked up again after it is destroyed.
				if (Manager<T>.isSelfCreate && Manager<T>.applicationIsQuitting) {
					Debug.LogWarning("[Singleton] Instance '"+ typeof(T) +
					                 "' already destroyed on application quit." +
					                 " Won't create again - returning null.");
					return null;
				}
				
				lock(_lock) {
					// Unity's overloaded equality makes a destroyed component compare equal to
					// null, so a destroyed instance is searched for again here.
					if (_instance == null) {
						
						_instance = (T) FindObjectOfType(typeof(T));
						
						if ( FindObjectsOfType(typeof(T)).Length > 1 ) {
							Debug.LogError("[Manager] Something went really wrong " +
							               " - there should never be more than 1 manager!" +
							               " Reopenning the scene might fix it.");
							return _instance;
						}
						
						if (_instance == null) {
							GameObject singleton = new GameObject();
							_instance = singleton.AddComponent<T>();
							singleton.name = "(singleton) "+ typeof(T).ToString();

							DontDestroyOnLoad(singleton);
							
							isSelfCreate = true;
							Debug.Log("[Singleton] An instance of " + typeof(T) + 
							          " is needed in the scene, so '" + singleton +
							          "' was created with DontDestroyOnLoad.");
						} else {
							Debug.Log("[Singleton] Using instance already created: " +
							          _instance.gameObject.name);
						}
					}
					
					return _instance;
				}
			}
		}

		private static T _instance;

        protected Manager() { }

        public void OnDestroy()
        {
            applicationIsQuitting = true;
        }

		public virtual void Init(){}
	}
}
