// Stand-in for the billing plugin's iOS side: only the singleton base that the iOS manager derives from.
using UnityEngine;

namespace SA.iOS.StoreKit
{
}

namespace SA.iOS.Utilities
{
	public abstract class ISN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
	}
}
