/*
 * Handles a prompt's two buttons: each one reports the choice to analytics and destroys the
 * prompt, and accepting also opens an external page.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoinCommunityScreenController : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    public void LazyClicked()
    {
        AnalyticsHelper.DeveloperCommunityScreenDone(false);
        Destroy(gameObject);
    }

    public void GoClicked()
    {
        AnalyticsHelper.DeveloperCommunityScreenDone(true);
        UnityEngine.Application.OpenURL("https://vk.com/devstudio");
        Destroy(gameObject);
    }
}
