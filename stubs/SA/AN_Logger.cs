// Stand-in for the billing plugin's Android logger.
namespace SA.Android.Utilities
{
	public static class AN_Logger
	{
		public static void Log(string message)
		{
			UnityEngine.Debug.Log(message);
		}
	}
}
