/*
 * Extension GetAwaiter methods let a UnityWebRequestAsyncOperation or ResourceRequest be awaited.
 * The web-request awaiter reports completion through isDone and resumes the awaiting method from
 * the operation's completed event.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Networking;
using UnityAsync.Awaiters;

public static class MyAsync{
	public static UnityWebRequestAsyncOperationAwaiter GetAwaiter(this UnityWebRequestAsyncOperation asyncOperation){
		return new UnityWebRequestAsyncOperationAwaiter(asyncOperation);
	}

	public static ResourceRequestAwaiter GetAwaiter(this ResourceRequest asyncOperation){
		return new ResourceRequestAwaiter(asyncOperation);
	}
}

public class UnityWebRequestAsyncOperationAwaiter : INotifyCompletion{
	UnityWebRequestAsyncOperation _asyncOperation;
	public bool IsCompleted { get { return _asyncOperation.isDone; } }
	public UnityWebRequestAsyncOperationAwaiter GetAwaiter(){ return this; }
	public UnityWebRequestAsyncOperationAwaiter(UnityWebRequestAsyncOperation asyncOperation){
		_asyncOperation = asyncOperation;
	}
	/// <summary>
	/// Returns nothing, so after await the caller reads the response from the request object
	/// itself.
	/// </summary>
	public void GetResult(){}
	public void OnCompleted(System.Action continuation){
		_asyncOperation.completed += _ => continuation();
	}
}
