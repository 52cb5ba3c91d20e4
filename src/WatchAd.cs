/*
 * Handles the watch-an-ad popup. onWatchAd closes the popup. While today's count is under the
 * configured daily limit, it shows a reward video with onAdResult as the callback; otherwise it
 * opens a limit message. After a successful video, onAdResult picks a weighted random reward and
 * grants coins or diamonds. It then increments and saves today's count and shows the reward popup.
 */
using System.Collections.Generic;
using LitJson;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class WatchAd : GiuPanel
{
    public Text coinsReward;

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);
    }

    public void onWatchAd()
    {
        GuiPanelManager.Instance.ClosePopup("WatchAd");

        if (SaveManager.Instance.GetWatchAds().todayCount < ConfigDatabase.Instance.watchAdConfig.dailyCount)
        {
            // The callback is registered before the video starts, so the result reaches
            // onAdResult.
            AdvertManager.Instance.onRewardVideoResult = onAdResult;
            AdvertManager.Instance.ShowRewardVideo();
            JsonData data = new JsonData();
            data["point"] = "GetCoins";
            AnalysisManager.Instance.onEvent("WatchAd", data);
        }
        else // 일일 한도에 도달했을 때
        {
            Dictionary<object, object> messages = new Dictionary<object, object>();
            messages["type"] = "watchadlimit";

            GuiPanelManager.Instance.OpenPopup("MessagePopup", messages);
        }
    }

    public void onAdResult(bool result)
    {
        // Clears the callback so a later video doesn't call back here.
        AdvertManager.Instance.onRewardVideoResult = null;

        if (result)
        {
            JsonData data = new JsonData();
            data["point"] = "GetCoins";
            AnalysisManager.Instance.onEvent("WatchAdSuccess", data);

            ConfigDatabase.WatchAdConfig config = ConfigDatabase.Instance.watchAdConfig;
            Dictionary<object, object> messages = new Dictionary<object, object>();
            // rand runs from 0 to 99, and each reward's chance is subtracted in order until rand
            // falls below one. With chances 50, 30 and 20, rand 65 becomes 15, which picks the
            // second reward.
            int rand = Random.Range(0, 100);
            ConfigDatabase.AdReward reward = null;
            foreach (var adReward in config.adRewards)
            {
                if (rand < adReward.chance)
                {
                    reward = adReward;
                    break;
                }

                rand -= adReward.chance;
            }

            // If the chances add up to less than 100 and rand passes them all, the last reward is
            // used.
            if (reward == null)
            {
                reward = config.adRewards[config.adRewards.Length - 1];
            }


            if (reward.type == ConfigDatabase.AdRewardType.COINS)
            {
                messages["coins"] = reward.reward;
                SaveManager.Instance.AddCoinsOutsideOfStage(reward.reward);
            }
            else
            {
                messages["diamonds"] = reward.reward;
                SaveManager.Instance.AddDiamonds(reward.reward);
            }

            // The daily count rises only on success, so a failed video doesn't use up the limit.
            ++SaveManager.Instance.GetWatchAds().todayCount;
            SaveManager.Instance.Save(SaveDataType.InGameSaveData, false);
            GuiPanelManager.Instance.OpenPopup("WatchAdReward", messages);
        }
    }
}
