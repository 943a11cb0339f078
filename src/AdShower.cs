/*
 * Requests a standard Google Mobile Ads banner at the bottom of the screen when the component
 * starts.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdShower : MonoBehaviour
{
	public void Start()
	{
		RequestBanner();
	}

	void RequestBanner()
	{

		string adUnitId = "YOUR_AD_UNIT_ID";

		BannerView banner_view;
		AdRequest ad_request;

		banner_view = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
		ad_request = new AdRequest.Builder().Build();
		// Handlers are attached before LoadAd so a fast load still raises them.
		banner_view.AdLoaded += HandleAdLoaded;
		banner_view.AdFailedToLoad += HandleAdFailedToLoad;
		banner_view.LoadAd(ad_request);
	}

	void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{

	}

	void HandleAdLoaded(object sender, EventArgs e)
	{
		
	}
}
