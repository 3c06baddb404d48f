// Stand-in for the billing plugin's foundation: results, errors and the singleton base.
using UnityEngine;

namespace SA.Foundation.Templates
{
	public class SA_Error
	{
		internal SA_Error(int code, string message)
		{
			Code = code;
			Message = message;
		}

		public int Code { get; private set; }
		public string Message { get; private set; }
		public string FullMessage { get { return Code + "::" + Message; } }
	}

	public class SA_Result
	{
		internal SA_Result()
		{
		}

		internal SA_Result(SA_Error error)
		{
			Error = error;
		}

		public SA_Error Error { get; private set; }
		public bool HasError { get { return Error != null; } }
		public bool IsSucceeded { get { return Error == null; } }
	}
}

namespace SA.Foundation.Patterns
{
	/// <summary>
	/// Empty in this stub; the plugin's singleton base provides Instance access, which is absent
	/// here.
	/// </summary>
	public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
	}
}
