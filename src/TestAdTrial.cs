/*
 * Drives a UI test of the AdTrial SDK: Awake subscribes to its ready and ad-result events, and
 * each handler writes one message to the status text. OnAdTrialReady sets the request button's
 * interactable state from the init result, and a click requests an ad only when the SDK reports
 * itself available.
 */
using UnityEngine;
using UnityEngine.UI;
using Adtrial;

public class TestAdTrial : MonoBehaviour
{
    public Text statusTxt;
    public Button adRequestBtn;

    void Awake()
    {
        AdTrial.OnReady += OnAdTrialReady;
        AdTrial.OnAdNoReward += OnAdTrialResultAdNoReward;
        AdTrial.OnNoAdAvailable += OnAdTrialResultNoAd;
        AdTrial.OnAdRewarded += OnAdTrialResultAdRewarded;

        string status = "Waiting AdTrial initialization";
        DisplayStatus(status);
    }

    private void RequestAd()
    {
        // Available is tested first, so CheckAd is called only on an available instance; if either
        // is false, no request is sent and the unavailable message is shown.
        if (AdTrial.Instance.Available && AdTrial.Instance.CheckAd())
        {
            AdTrial.Instance.AdRequest();
            DisplayStatus("Ad request send");
        }
        else
        {
            DisplayStatus("AdTrial isn't available");
        }
    }

    private void OnAdTrialReady(bool success)
    {
        string status = success ? "AdTrial initialized" : "AdTrial Init Failed,\n Please check current platform and internet connection.";
        DisplayStatus(status);

        adRequestBtn.interactable = success;
    }

    public void OnAdRequestBtnClick()
    {
        RequestAd();
    }

    private void OnAdTrialResultNoAd()
    {
        DisplayStatus("AdTrial Result : No ad available");
    }

    private void OnAdTrialResultAdNoReward()
    {
        DisplayStatus("AdTrial Result : Ad No reward");
    }

    private void OnAdTrialResultAdRewarded()
    {
        DisplayStatus("AdTrial Result : Ad Rewarded !");
    }

    private void DisplayStatus(string text)
    {
        statusTxt.text = text;
    }
}
