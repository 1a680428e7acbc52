// Stand-in for Steamworks.NET and a running Steam client with a signed-in user (Steam cannot run
// here). It has only the members the game and the editor call, in the shapes they call them.
// Callbacks are kept and never fire; see README.
namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>
        /// Init always returns true and the other two do nothing, whereas Steamworks.NET's Init
        /// returns false when no Steam client is running.
        /// </summary>
        public static bool Init() { return true; }
        public static void Shutdown() { }
        public static void RunCallbacks() { }
    }

    public static class Packsize
    {
        public static bool Test() { return true; }
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);
        private readonly DispatchDelegate handler;
        private Callback(DispatchDelegate handler) { this.handler = handler; }
        /// <summary>
        /// The handler is kept but never called, unlike Steamworks.NET, where RunCallbacks delivers
        /// each posted callback to it.
        /// </summary>
        public static Callback<T> Create(DispatchDelegate handler) { return new Callback<T>(handler); }
    }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        private readonly APIDispatchDelegate handler;
        private SteamAPICall_t call;
        private CallResult(APIDispatchDelegate handler) { this.handler = handler; }
        public static CallResult<T> Create(APIDispatchDelegate handler) { return new CallResult<T>(handler); }
        /// <summary>
        /// The call is stored but its result never arrives, so the handler never runs.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall) { call = hAPICall; }
    }

    public struct SteamAPICall_t { }

    public struct PublishedFileId_t
    {
        public ulong m_PublishedFileId;
        public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }
    }

    public struct AppId_t
    {
        /// <summary>
        /// The value is ignored, whereas Steamworks.NET keeps it in the struct.
        /// </summary>
        public AppId_t(uint value) { }
    }

    public enum EResult { k_EResultInvalidParam = 8 }

    public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0 }

    public enum EWorkshopFileAction { k_EWorkshopFileActionPlayed = 0, k_EWorkshopFileActionCompleted = 1 }

    public struct UserStatsReceived_t { }
    public struct UserStatsStored_t { public EResult m_eResult; }
    public struct GameOverlayActivated_t { public byte m_bActive; }
    public struct RemoteStoragePublishedFileSubscribed_t { }
    public struct RemoteStoragePublishedFileUnsubscribed_t { }
    public struct ItemInstalled_t { }
    public struct RemoteStorageSetUserPublishedFileActionResult_t { }
    public struct CreateItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
    public struct LeaderboardFindResult_t { }

    public static class SteamUGC
    {
        /// <summary>Nothing is published: the call's result never arrives.</summary>
        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType) { return new SteamAPICall_t(); }

        /// <summary>
        /// Every query reports no subscribed or installed items, whereas Steam reports the user's
        /// real subscriptions.
        /// </summary>
        public static uint GetNumSubscribedItems() { return 0; }
        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries) { return 0; }

        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out bool pbLegacyItem)
        {
            punSizeOnDisk = 0; pchFolder = null; pbLegacyItem = false;
            return false;
        }
    }

    public static class SteamUtils
    {
        public static bool IsOverlayEnabled() { return false; }

        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            pnWidth = 0; pnHeight = 0;
            return false;
        }

        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize) { return false; }
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlayToWebPage(string pchURL) { }
    }
}
