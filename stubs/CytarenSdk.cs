// Stand-in for the ad SDK: no ad service is reached, an interstitial is only logged.
using UnityEngine;

public class CytarenSdk
{
    public static CytarenSdk Instance = new CytarenSdk();

    public void ShowInterstitial()
    {
        Debug.Log("CytarenSdk: an interstitial ad would show here");
    }
}
