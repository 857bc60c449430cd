/*
 * Boot scene that prepares the device and the server connection before loading the next scene. The
 * static constructor builds one ServerInfo for server group 100, with four title-server mappings
 * on ports 32000, 32099, 32098 and 32097. Start makes that ServerInfo the current one only if none
 * was chosen earlier. Start runs as a coroutine: it yields frames between the orientation,
 * full-screen and resolution changes and waits one second before loading the next scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneStart : MonoBehaviour
{
	public static ServerInfo publicServerInfoStaging;

	static SceneStart()
	{
		int serverGroup = 100;
		int port = 32000;
		publicServerInfoStaging = new ServerInfo(false, serverGroup, Module.gxm<string>(1239460670u), Module.gxm<string>(1824681125u), port, Module.gxo<string>(115900070u), Module.gxp<string>(553969231u), GameConstants.WebAPIHttpHost, default(ProxyWebSiteCode?));
		publicServerInfoStaging.ProxyResourceServerDataUrlFormat = Module.gxn<string>(3629601252u);
		publicServerInfoStaging.semiDevelopServer = true;
		ServerInfo serverInfo = publicServerInfoStaging;
		ServerMappingInfoList serverMappingInfoList = new ServerMappingInfoList();
		serverMappingInfoList.Add(new ServerMappingInfo
		{
			serverGroupNo = serverGroup,
			connect_url = Module.gxn<string>(3373777477u),
			connection_port = port,
			is_title_server = true
		});
		serverMappingInfoList.Add(new ServerMappingInfo
		{
			serverGroupNo = serverGroup,
			connect_url = Module.gxl<string>(241071296u),
			connection_port = port + 99,
			is_title_server = true
		});
		serverMappingInfoList.Add(new ServerMappingInfo
		{
			serverGroupNo = serverGroup,
			connect_url = Module.gxl<string>(1954893747u),
			connection_port = port + 98,
			is_title_server = true
		});
		serverMappingInfoList.Add(new ServerMappingInfo
		{
			serverGroupNo = serverGroup,
			connect_url = Module.gxm<string>(2036269177u),
			connection_port = port + 97,
			is_title_server = true
		});
		// serverInfo is the same object as publicServerInfoStaging, so the mapping list ends up on
		// the static field.
		serverInfo.serverMappingInfoList = serverMappingInfoList;
	}

	private IEnumerator Start()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WSAPlayerX86:
		case RuntimePlatform.WSAPlayerX64:
		case RuntimePlatform.WSAPlayerARM:
		{
			Application.targetFrameRate = 30;
			ScreenRotationSetting screenRotationSetting = new ScreenRotationSetting();
			// When auto-rotation is on, a portrait screen is first forced to landscape and given
			// one frame before auto-rotation is enabled, so play starts in landscape. When it is
			// off, landscape is locked.
			if (screenRotationSetting.GetAutoRotation())
			{
				if (Screen.orientation == ScreenOrientation.Portrait)
				{
					Screen.orientation = ScreenOrientation.LandscapeLeft;
					yield return null;
				}
				Screen.orientation = ScreenOrientation.AutoRotation;
			}
			else
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}
			break;
		}
		}
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WSAPlayerX86:
		case RuntimePlatform.WSAPlayerX64:
		case RuntimePlatform.WSAPlayerARM:
			// Language and font setup run only on the device platforms listed here, and only when
			// the develop flag is off, so the language follows the terminal's locale.
			if (!GameSystemBase.DevelopFlag)
			{
				StringTable.SetLanguageType(CommonUtilBase.GetTerminalLocale());
				NguiDynamicFontController.Init();
				NguiDynamicFont.ClearCache();
			}
			break;
		}
		if (ServerInfo.currentServerInfo == null)
		{
			ServerInfo.currentServerInfo = publicServerInfoStaging;
		}
		yield return null;
		if (Screen.fullScreen)
		{
			Screen.fullScreen = false;
		}
		yield return null;
		yield return new WaitForSeconds(1f);
		// This call runs after the one-second wait, once the orientation and full-screen changes
		// have had frames to apply.
		ScreenResolution.ResetScreenSizeLandScape();
		yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(Module.gxm<string>(248055804u));
	}
}
