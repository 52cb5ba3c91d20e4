/*
 * Reports internet reachability to a callback by resolving a public host name through DNS: any
 * returned address counts as connected, an empty result or an exception as not. The lookup blocks
 * the calling thread, and the callback is reset to a no-op after it reports.
 */
using UnityEngine;
using System.Net;

public class InternetChecker : MonoBehaviour
{
	private static InternetChecker instance;
	/// <summary>
	/// Returns the instance registered in Awake, falling back to a scene search if none has awoken
	/// yet.
	/// </summary>
	public static InternetChecker Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType<InternetChecker>();
			}
			return instance;
		}
	}
	private System.Action<bool> connectionResult = (a) => {};

    private void Awake()
    {
		instance = this;
    }
	public void IsConnected(System.Action<bool> result)
	{
		connectionResult = result;
		
		IPAddress[] adresses = null;

		try {
			adresses = Dns.GetHostAddresses("example.com");
		}
		catch(System.Exception e){
			connectionResult(false); connectionResult = (a) => {};
			Logger.LogException(e);
		}

		try {
			if(adresses != null && adresses.Length > 0)
			{
				connectionResult(true); connectionResult = (a) => {};
			}
			else
			{
				connectionResult(false); connectionResult = (a) => {};
			}
		}
		catch(System.Exception e){
			connectionResult(false); connectionResult = (a) => {};
			Logger.LogException(e);
		}
	}
}
