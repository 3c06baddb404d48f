// Stand-in for the billing plugin's iOS side: only the singleton base that the iOS manager derives from.
using UnityEngine;

namespace SA.iOS.StoreKit
{
}

namespace SA.iOS.Utilities
{
	public abstract class ISN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
					_instance = FindObjectOfType<T>();
				if (_instance == null)
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				return _instance;
			}
		}
	}
}
