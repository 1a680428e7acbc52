/*
 * Wraps the Steamworks calls the game uses: registering callbacks, logging cloud quota, clearing
 * achievements, requesting stats, copying Steam images into textures and flagging workshop items
 * as completed. LateInit must run before any callback can arrive, since it creates every
 * registration, and the static fields keep those registrations referenced. Stats arrive
 * asynchronously through OnUserStatsReceived, which sets UserStatsObtained and drives the
 * achievement manager, while overlay state is mirrored into GameOverlayActive.
 */
using Steamworks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    static class SafeSteam
    {
        public static bool GameOverlayActive { get; private set; }
        public static bool UserStatsObtained { get; private set; }

        static private Callback<UserStatsReceived_t> m_UserStatsReceived;
        static private Callback<GameOverlayActivated_t> m_GameOverlayActivated;
        static private Callback<UserStatsStored_t> m_UserStatsStored;
        static private Callback<RemoteStoragePublishedFileSubscribed_t> m_WorkshopFileSubscribed;
        static private Callback<RemoteStoragePublishedFileUnsubscribed_t> m_WorkshopFileUnsubscribed;
        static private Callback<ItemInstalled_t> m_ItemInstalled;
        static private CallResult<RemoteStorageSetUserPublishedFileActionResult_t> m_SetFileActionResult;
        
        public static void LateInit()
        {
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
            m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
            m_WorkshopFileSubscribed = Callback<RemoteStoragePublishedFileSubscribed_t>.Create(OnWorkshopFileSubscribed);
            m_WorkshopFileUnsubscribed = Callback<RemoteStoragePublishedFileUnsubscribed_t>.Create(OnWorkshopFileUnsubscribed);
            m_ItemInstalled = Callback<ItemInstalled_t>.Create(OnItemInstalled);
            m_SetFileActionResult = CallResult<RemoteStorageSetUserPublishedFileActionResult_t>.Create(OnSetFileActionResult);
            
            int l_quota;
            int l_available;
            // Used bytes are quota minus available, so a 1000-byte quota with 400 free logs "600B
            // / 1000B."
            if (SteamRemoteStorage.GetQuota(out l_quota, out l_available))
                Global.Log("Steam Cloud: " + (l_quota-l_available) +
                    "B / " + l_quota + "B.");
            else
                Global.Log("Failed to SteamRemoteStorage.GetQuota.");
        }

        public static void UnsetAllAchievements()
        {
            // Clears every id from COMPLETE_LOWER up to but excluding COUNT, relying on the enum
            // values being contiguous.
            for (AchievementManager.AchievementId id = AchievementManager.AchievementId.COMPLETE_LOWER; 
                id < AchievementManager.AchievementId.COUNT; 
                id++)
            {
                SteamUserStats.ClearAchievement(id.ToString());
            }
        }

        public static void RequestCurrentStats()
        {
            // A true return only means the request was sent; the stats themselves arrive later
            // through OnUserStatsReceived.
            if (!SteamUserStats.RequestCurrentStats())
                Global.Log("STEAM: Failed to RequestCurrentStates.");
        }

        public static Texture2D GetSteamImage(int id)
        {
            uint width;
            uint height;
            // Returns null when Steam has no size for this image id, before any texture is
            // allocated.
            if (!SteamUtils.GetImageSize(id, out width, out height))
                return null;

            Texture2D texture = new Texture2D(Global.gameProperties.graphics.GraphicsDevice, 
                (int)width, (int)height);

            // Steam fills four RGBA bytes per pixel, so a 32 × 32 image needs 4096 bytes, matching
            // the texture's default colour format for SetData.
            byte[] buffer = new byte[4 * width * height];
            // The texture is already created when this fails, so it is released.
            if (!SteamUtils.GetImageRGBA(id, buffer, buffer.Length))
            {
                texture.Dispose();
                return null;
            }

            texture.SetData(buffer);
            return texture;
        }

        public static void CheckNumberOfCompletedPacks()
        {
        }

        
        public static void MarkPackComplete(PublishedFileId_t id)
        {
            // The API call handle is bound to m_SetFileActionResult, so its completion reaches
            // OnSetFileActionResult.
            m_SetFileActionResult.Set(SteamRemoteStorage.SetUserPublishedFileAction(id, EWorkshopFileAction.k_EWorkshopFileActionCompleted));
        }

        private static void OnFindLeaderboard(LeaderboardFindResult_t pCallback, bool bIOFailure)
        {
            
        }

        static void OnUserStatsReceived(UserStatsReceived_t pCallback)
        {
            // The flag is set first, then achievement display data is loaded, retroactive unlocks
            // run, Steam's state is pulled and START_GAME is unlocked, in that order.
            UserStatsObtained = true;
            AchievementManager.LoadDisplay();
            AchievementManager.UnlockRetroactive();
            AchievementManager.PullFromSteam();
            AchievementManager.Unlock(AchievementManager.AchievementId.START_GAME);
        }

        static void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
        {
            // Steam reports the overlay state as a byte, where any nonzero value means the overlay
            // is open.
            GameOverlayActive = pCallback.m_bActive != 0;
        }

        static void OnUserStatsStored(UserStatsStored_t pCallback)
        {
            // Only an invalid-parameter result triggers a re-pull of achievement state from Steam;
            // other results are ignored.
            if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
            {
                //Some failed. What can we do? This could mean trouble...
                AchievementManager.PullFromSteam();
            }
        }
        private static void OnWorkshopFileSubscribed(RemoteStoragePublishedFileSubscribed_t pCallback)
        {
        }
        private static void OnWorkshopFileUnsubscribed(RemoteStoragePublishedFileUnsubscribed_t pCallback)
        {   
        }

        private static void OnItemInstalled(ItemInstalled_t pCallback)
        {
        }

        private static void OnSetFileActionResult(RemoteStorageSetUserPublishedFileActionResult_t pCallback, 
            bool failure)
        {
            // Runs whether or not the failure flag is set.
            CheckNumberOfCompletedPacks();
        }
    }
}
