/*
 * Requests the current user's Steam stats at startup and logs if the request fails.
 */
using Steamworks;

namespace Editor
{
	class EditorSteam
	{
		public static readonly AppId_t gameAppId = new AppId_t(0u);

		public static void Init()
		{
			if (!SteamUserStats.RequestCurrentStats())
			{
				Global.Log("Steam failed to RequestCurrentStats.");
			}
		}
	}
}
