using UnityEngine;
using System.Collections;

public class TaskManager : MonoBehaviour 
{
	public class StatusToken
	{
		public bool isFinished = false;
	}


	private static TaskManager _instance;
	
	/// <summary>
	/// Returns null until instance() has created the manager.
	/// </summary>
	public static 
	TaskManager instanceWithoutInstantiate()
	{
		return _instance;
	}
	
	/// <summary>
	/// Der TaskManager ist eine der wenigen Klassen in diesem Projekt, wo eine
	/// Singleton-Verwendung sinnvoll ist. Dadurch kann er überall als "Laufbursche"
	/// verwendet werden, ohne komplizierte Referenzen in andere Objekte reichen zu müssen.
	/// </summary>
	/// <returns>
	/// The instance.
	/// </returns>
	public static
	TaskManager instance()
	{
		if (_instance == null) 
		{
			_instance = GameObjectHelper.createWithComponent<TaskManager>("TaskManager", true);
		}
		
		return _instance;		
	}
	
	public static
	void start(params IEnumerator[] coroutines)
	{
		instance().StartCoroutine( CoroutineHelper.Concat(instance(), coroutines) );		
	}

	public static
	void start(System.Action call)
	{
		instance().StartCoroutine( CoroutineHelper.Call(call) );	
	}

	public static 
	void invokeLater(float timeoutInSeconds, params IEnumerator[] coroutines)
	{
		// The wait runs first, then the given coroutines one after another.
		start(CoroutineHelper.Concat(instance(), CoroutineHelper.Wait(timeoutInSeconds), CoroutineHelper.Concat(instance(), coroutines)));		
	}

	public static
	void invokeLater(float timeoutInSeconds, System.Action call)
	{
		start(CoroutineHelper.Concat(instance(), CoroutineHelper.Wait(timeoutInSeconds), CoroutineHelper.Call(call)));
	}
	
	public static
	StatusToken startWithStatusToken(IEnumerator co)
	{
		StatusToken token = new StatusToken();

		// The token is set only when co runs to its end.
		instance().StartCoroutine( CoroutineHelper.CallAndSetFinished( instance(), co,  () =>
		{
			token.isFinished = true;
		}));

		return token;
	}

	/// <summary>
	/// Yield this inside a coroutine; it waits one frame at a time until every token is finished.
	/// </summary>
	public static
	IEnumerator joinByToken ( params StatusToken[] tokens )
	{
		for (int i=0; i<tokens.Length; i++) 
		{
			while (!tokens[i].isFinished)
			{
				yield return null;
			}	
		}
	}
}
