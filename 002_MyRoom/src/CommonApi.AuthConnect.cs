/*
 * Coroutine helpers for server calls: one opens a TCP socket and authenticates, cycling through
 * hosts and retrying on certain result codes, then passes the result and any kept socket to a
 * callback. The others send game commands through corePacketCallFactory, or refresh course info
 * under a temporary auth session to report a page count.
 */
using System;

using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;




public partial class CommonApi:CommonUtil
{

	static public IEnumerator connectServerAuthSecuringTcp(Action<AuthResponse, TcpSocketWrapper> dst,MonoBehaviour corutineHolder,AccountInfo accinfo,HostAndPort[] trying_hostS,float eachTimeout) {
		
		isLastAuthGm = false;
		AuthResponse authResult = null;
		TcpSocketWrapper socket = null;
		
		float start = Time.time;
		// Sets how many attempts run before silent hosts end the loop; with two hosts, min(3, 4)
		// gives 3.
		int connectTryMax = Math.Min(3, trying_hostS.Length*2);
		int host_index = 0;
		int retryNumber = 0;
		int waitingCount = 0;
		float timeout = eachTimeout;
		
		// An empty unique_id skips the loop, so dst gets null for both result and socket.
		while(!String.IsNullOrEmpty(accinfo.unique_id))
		{
			HostAndPort host = trying_hostS[host_index % trying_hostS.Length];
			
			if(socket != null)
				socket.closeSocket();
			
			socket = new TcpSocketWrapper();
			
			if(!socket.setupSocket(host.host,host.port))
			{
				socket = null;
				yield return new WaitForSeconds(GameSystemBase.isDevelopServer ? 10 : 1);
			}
			
			authResult = null;
			
			if(socket != null)
			{
				yield return corutineHolder.StartCoroutine(
					socket.exchangePaketTask<AuthResponse>(
						(AuthResponse obj,Exception e) => authResult = obj
						,new AuthRequest(accinfo,ServerInfo.currentServerInfo.proxyWebSiteCode),eachTimeout
					)
				);
				
				// The socket stays open only for result code 16, or code 3 with gmFlag set;
				// otherwise it is closed and dst receives null for it.
				if(authResult == null || authResult.inResult != 16)
				{
					if(authResult == null || authResult.inResult != 3 || !authResult.gmFlag)
					{
						socket.closeSocket();
						socket = null;
					}
				}
			}
			
			if(authResult == null)
			{
				// No reply moves to the next host in round-robin order and lengthens the per-try
				// timeout by 3 seconds.
				host_index++;
				
				// timeout keeps the first eachTimeout, so with two hosts and 5 seconds the loop
				// stops after the third silent try once 5 seconds have passed.
				if(host_index >= connectTryMax && Time.time - start >= timeout)
					break;
				
				eachTimeout += 3;
				// Resetting this gives each new host its own five waits for code 4.
				waitingCount = 0;
			}
			else if(authResult.inResult == 4 && waitingCount < 5)
			{
				waitingCount++;
				yield return new WaitForSeconds(GameSystemBase.isDevelopServer ? 10 : 1);
			}
			else if(authResult.inResult == 5 && retryNumber < 5)
			{
				// Code 5 refreshes the token and retries with it, at most five times; after a
				// failed refresh the old default token is reused.
				yield return  Torrelix.Context.AlvotoAuthService.RefreshToken(
					((bool res)=>{
						if(res) AccountInfo.default_garnorex_token = Torrelix.Context.AlvotoAuthService.garnorexToken;
					})
				);
				
				accinfo.token = AccountInfo.default_garnorex_token;
				retryNumber++;
			}
			else
			{
				break;
			}
		}
		
		if(authResult != null)
			isLastAuthGm = authResult.gmFlag;
		
		if(dst != null)
			dst(authResult,socket);
		
	}
	
	

	static public IEnumerator worldOverInfoGetOfMarks_itemid_1000to1023(Action<int> dst, MonoBehaviour parent)
	{
		return corePacketCallFactory(
			(string[] res) =>
			{
				dst(int.Parse(res[0]));
			},
			parent
			,"txa:0WQuFItzO0RMpHJLR5oxEowp7pw8"
		);
	}

	static public IEnumerator worldOverInfoSetOfMarks_itemid_1000to1023(Action<int,int> dst, MonoBehaviour parent, int slot_index, int value)
	{
		return corePacketCallFactory(
			(string[] res) =>
			{
				dst(int.Parse(res[0]),int.Parse(res[1]));
			},
			parent
			,slot_index.ToString()
			,value.ToString()
			,"txa:0WQuFItzO0RMpHJLR5oxEowp7pw8"
		);
	}

	static public IEnumerator sendTutorialFin(Action<ServerApiResult> dst,MonoBehaviour parent)
	{
		return corePacketCallFactory(
			(string[] res) =>
			{
				dst((ServerApiResult)(int.Parse(res[0])));
			}
			,parent
			,"usr:swshv6wl4RH2PwJIJqEN4HQkpqfw4rkP"
		); 
		
	}

	/// <summary>
	/// Sends the command named by the last of argS, with the others before it as its arguments, and
	/// hands the reply's fields to dst.
	/// </summary>
	static IEnumerator corePacketCallFactory(Action<string[]> dst, MonoBehaviour parent, params string[] argS)
	{
		// argS needs at least one entry; e.g. ("3","7",name) sends name with args "3" and "7".
		object[] args = new object[argS.Length - 1];
		Array.Copy(argS, args, args.Length);
		yield return GameCommandApi.CallCommand(dst, argS[argS.Length - 1], args);
	}


	
	static public IEnumerator sendCharacterMypageStatus(Action<int> dst,MonoBehaviour parent)
	{
		
		// Auth is started here only when not already logged in, and ended below only in that case.
		bool isNotAuthLogin = NetManager.inst.isAuthLogin == false;
		
		if(isNotAuthLogin)
			yield return NetManager.inst.StartAuth();
		
		yield return parent.StartCoroutine(
			MyPageCourseInfo.UpdateCourseInfo(
				(bool obj)=>{
				}
				,parent
			)
		);
		// Stays 3 if the callback never runs.
		int shortcutPageMax = 3;
		yield return MyPageCourseInfo.GetEnableCourseType_1Day(
			(int _shortcutPageMax)=>{
				shortcutPageMax = _shortcutPageMax;
			}
			
			,AccountInfo.inst.user_course_types
		);
		
		if(isNotAuthLogin)
			NetManager.inst.EndAuth();
		
		dst(shortcutPageMax);
	}


}
