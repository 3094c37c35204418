/*
 * Shows and hides the ad banner through the static Advertisement.Banner calls.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {

    public void ShowBanner()
    {
        Advertisement.Banner.Show();
    }

    public void HideBanner()
    {
        Advertisement.Banner.Hide();
    }
}
