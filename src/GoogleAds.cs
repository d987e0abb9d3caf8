using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Shows the bottom banner and interstitials. No ad is shown while the "Remove Ads" flag is 1.
/// </summary>
public class GoogleAds : Singleton<GoogleAds>
{
    // Placeholders for the ad unit IDs registered in AdMob.
    private const string BannerAdUnitId = "BANNER_AD_UNIT_ID";
    private const string InterstitialAdUnitId = "INTERSTITIAL_AD_UNIT_ID";

    private BannerView bannerView;
    private InterstitialAd interstitialAd;

    protected GoogleAds()
    {
    }

    private bool AdsRemoved
    {
        get { return 1 == PlayerPrefs.GetInt("Remove Ads", 0); }
    }

    public void Awake()
    {
        bannerView = new BannerView(BannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
        loadInterstitialAd();
    }

    public void showBannerAd()
    {
        if (false == AdsRemoved)
        {
            bannerView.Show();
        }
    }

    public void hideBannerAd()
    {
        bannerView.Hide();
    }

    public void showInterstitialAd(float delay)
    {
        StartCoroutine(_showInterstitialAd(delay));
    }

    private IEnumerator _showInterstitialAd(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (false == AdsRemoved && interstitialAd.IsLoaded())
        {
            interstitialAd.Show();
            loadInterstitialAd();
        }
    }

    private void loadInterstitialAd()
    {
        // An interstitial shows once, so each show is followed by a new load.
        interstitialAd = new InterstitialAd(InterstitialAdUnitId);
        interstitialAd.LoadAd(new AdRequest.Builder().Build());
    }
}
