/*
 * Static wrappers around Unity Analytics, one method per tracked game event. Level events go
 * through the standard AnalyticsEvent calls with a name built as "Level" plus the number, so level
 * 3 reports as "Level3". The other events are custom events with fixed names. Each carries at most
 * a small dictionary of parameters.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public static class AnalyticsHelper
{
    public static void EnableTestMode()
    {
    }
    
    public static void LevelStart(int number)
    {
        AnalyticsEvent.LevelStart("Level" + number);
    }

    /// <summary>
    /// The fail event records the wave reached and the lives left, under the keys "wave" and
    /// "lives".
    /// </summary>
    public static void LevelFail(int number, int wave, int lives)
    {
        var values = new Dictionary<string, object>
        {
            {"wave",wave},
            {"lives",lives}
        };
        AnalyticsEvent.LevelFail("Level" + number, values);
    }

    public static void LevelComplete(int number, int lives, int gold)
    {
        var values = new Dictionary<string, object>
        {
            {"lives", lives},
            {"gold", gold}
        };
        AnalyticsEvent.LevelComplete("Level" + number, values);
    }

    /// <summary>
    /// The result is sent as a boolean under "success", the same key the community screen event
    /// uses, so the two can be compared.
    /// </summary>
    public static void DeveloperRateUsDone(bool result)
    {
        string eventName = "developer_rate_us_done";
        var values = new Dictionary<string, object>
        {
            {"success", result}
        };
        Analytics.CustomEvent(eventName, values);
    }

    public static void DeveloperCommunityScreenDone(bool result)
    {
        string eventName = "developer_community_done";
        var values = new Dictionary<string, object>
        {
            {"success", result}
        };
        Analytics.CustomEvent(eventName, values);
    }
	
	/// <summary>
	/// levelProgress is passed through as given; no range check happens here.
	/// </summary>
	public static void RateUsClicked(int levelProgress)
    {
        string eventName = "rate_us_clicked";
        var values = new Dictionary<string, object>
        {
            {"level_progress", levelProgress}
        };
        Analytics.CustomEvent(eventName, values);
    }

    public static void ShareClicked(int levelProgress)
    {
        string eventName = "share_clicked";
        var values = new Dictionary<string, object>
        {
            {"level_progress", levelProgress}
        };
        Analytics.CustomEvent(eventName, values);
    }

    /// <summary>
    /// These two events carry only their name, with no parameters.
    /// </summary>
    public static void VKButtonClicked()
    {
        Analytics.CustomEvent("vk_button_clicked");
    }
    
    public static void InstagramButtonClicked()
    {
        Analytics.CustomEvent("instagram_button_clicked");
    }
}
