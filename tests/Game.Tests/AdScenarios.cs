/*
 * Test bodies of the videos watched for rewards: the random coins or diamonds, the daily cap
 * counted from each launch, and the rare video for diamonds with its wait and watch windows.
 */
using System;
using System.Threading;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        private static GameSaveData.WatchAdSave Ads
        {
            get { return SaveManager.Instance.GetWatchAds(); }
        }

        private static string WatchAd(Session session)
        {
            return session.Type("click Watch Ad", "wait 1", "click Watch", "wait 1", "show");
        }

        private static string Message(string key)
        {
            return "Canvas/MessagePopup/Message: \"" + Text(key) + "\"";
        }

        public static void WatchAdForARandomReward()
        {
            Session session = Menu();
            string reward = WatchAd(session);
            int coins = SaveManager.Instance.GetTotalCollectedCoins();
            int diamonds = SaveManager.Instance.GetDiamonds();
            Assert.Contains(coins > 0 ? "Canvas/WatchAdReward/Coins/Value: \"100\"" : "Canvas/WatchAdReward/Diamonds/Value: \"5\"", reward);
            Assert.True(coins == 100 && diamonds == 0 || coins == 0 && diamonds == 5);
            Assert.Contains(MainPanel + "/Coins: \"" + coins + "\"\n" + MainPanel + "/Diamonds: \"" + diamonds + "\"", reward);
            Assert.Equal(1, Ads.todayCount);
        }

        public static void AdsWatchedUpToTheDailyCap()
        {
            Session session = Menu();
            for (int i = 0; i < 5; i++)
            {
                Assert.Contains("Canvas/WatchAdReward", WatchAd(session));
                session.Type("click WatchAdReward/Close", "wait 1");
            }
            int coins = SaveManager.Instance.GetTotalCollectedCoins();
            string refused = WatchAd(session);
            Assert.Contains(Message("WatchAdLimit"), refused);
            Assert.DoesNotContain("WatchAdReward", refused);
            Assert.Equal(coins, SaveManager.Instance.GetTotalCollectedCoins());
            Assert.Equal(5, Ads.todayCount);
        }

        /// <summary>A launch on the same day keeps the count; then the last launch is moved a day back.</summary>
        public static void AdCapKeptOnTheSameDay()
        {
            Session session = Menu();
            Assert.Equal(5, Ads.todayCount);
            Assert.Contains(Message("WatchAdLimit"), WatchAd(session));
            Ads.lastLaunchTime = DateTime.FromBinary(Ads.lastLaunchTime).AddDays(-1).ToBinary();
            SaveManager.Instance.Save(SaveDataType.InGameSaveData);
        }

        public static void AdCapResetOnANewDay()
        {
            Session session = Menu();
            Assert.Equal(0, Ads.todayCount);
            Assert.Contains("Canvas/WatchAdReward", WatchAd(session));
            Assert.Equal(1, Ads.todayCount);
        }

        /// <summary>
        /// The windows follow the wall clock: each period of wait + watch seconds since 1970 opens
        /// with the wait. The config's lengths put now in the one or the other.
        /// </summary>
        public static void RareVideoWaitAndWatchWindows()
        {
            Session session = Menu();
            ConfigDatabase.WatchAdConfig config = ConfigDatabase.Instance.watchAdConfig;
            Text time = Session.Find(MainPanel + "/Rare Video/Time").GetComponent<Text>();
            config.rareWaitTime = 3599;
            config.rareWatchTime = 1;
            string waiting = session.Type("frames 1", "click Rare Video", "wait 1", "show");
            Assert.Equal(Color.white, time.color);
            Assert.Contains(Message("RareVideo"), waiting);
            Assert.Equal(0, SaveManager.Instance.GetDiamonds());

            config.rareWaitTime = 0;
            config.rareWatchTime = 3600;
            // The first second of an hour is still the wait window.
            if (DateTimeOffset.UtcNow.ToUnixTimeSeconds() % 3600 == 0) Thread.Sleep(1000);
            Ads.todayCount = config.dailyCount;
            string capped = session.Type("click MessagePopup/Close", "wait 1", "click Rare Video", "wait 1", "show");
            Assert.Equal(Color.yellow, time.color);
            Assert.Contains(Message("WatchAdLimit"), capped);

            Ads.todayCount = 0;
            string reward = session.Type("click MessagePopup/Close", "wait 1", "click Rare Video", "wait 1", "show");
            Assert.Contains("Canvas/WatchAdReward/Diamonds/Value: \"10\"", reward);
            Assert.Equal(10, SaveManager.Instance.GetDiamonds());
            Assert.Equal(1, Ads.todayCount);
            Assert.DoesNotContain("Rare Video", reward);
        }
    }
}
