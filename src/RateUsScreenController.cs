/*
 * Handles the two buttons of a rate-us popup: each reports the choice to analytics and then
 * destroys the popup, and the rate button also opens the platform's store link.
 */
using UnityEngine;

public class RateUsScreenController : MonoBehaviour
{
    public RateUsScreenController()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void LazyClicked()
    {
        AnalyticsHelper.DeveloperRateUsDone(false);

        Destroy(gameObject);
    }

    public void RateUsClicked()
    {
        AnalyticsHelper.DeveloperRateUsDone(true);
        AnalyticsHelper.RateUsClicked(GameData.GetData(DataKey.LevelFinished));
        Application.OpenURL(Constants.GetCurrentPlatformAppLink());
        Destroy(gameObject);
    }
}
