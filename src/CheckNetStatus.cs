/*
 * Polls whether a fixed host can be reached using Unity Ping, and fires a callback once a reply
 * arrives. Check restarts a loop that launches a new ping round every 2.5 seconds. Each round
 * waits 2 seconds and then records success or failure in the shared state, which the loop tests to
 * decide when to stop.
 */
using System.Collections;
using UnityEngine;

public class CheckNetStatus : MonoBehaviour
{
	#region 属性
	

	private enum PingState
	{
		PingIng,
		CanNotConnectServer,
		PingOK,
		PingNone
	}

	private PingState m_PingResServerState = PingState.PingNone;

	private NetConnectedCallback _netConnectedCallback;

	private Coroutine _loopCheckCoroutine;

	public delegate void NetConnectedCallback();
	#endregion

	#region 函数
	
	public void Check(NetConnectedCallback func)
	{
		m_PingResServerState = PingState.PingNone;
		_netConnectedCallback = func;
		//网络连接
		if (_loopCheckCoroutine != null)
			StopCoroutine(_loopCheckCoroutine);
		// Any earlier loop is stopped first, so repeated calls never run two loops side by side.
		_loopCheckCoroutine = StartCoroutine(LoopCheckPing());
	}

	private IEnumerator LoopCheckPing()
	{
		while (m_PingResServerState != PingState.PingOK)
		{
			StartCoroutine(CheckPingConnect());
			yield return new WaitForSeconds(2.5f);
		}
	}

	private IEnumerator CheckPingConnect()
	{
		m_PingResServerState = PingState.PingIng;
		
		string ResServerIP = "220.181.57.216";
		Ping ping = new Ping(ResServerIP);

		yield return new WaitForSeconds(2f);

		if (ping != null)
		{
			// Only a finished ping with a positive time counts; one still pending after the 2
			// second wait is marked a failure, and the next round retries.
			if (ping.isDone && ping.time > 0)
			{
				m_PingResServerState = PingState.PingOK;
				if (_netConnectedCallback != null)
				{
					_netConnectedCallback();
				}
			}
			else
			{
				m_PingResServerState = PingState.CanNotConnectServer;
			}
		}
	}
	#endregion
}
