/*
 * Routes every interstitial request through one gate. The game is paused with Time.timeScale 0,
 * and a full ad is shown if its cooldown has run out. Otherwise the interstitial controller moves
 * on, receiving the fade flag and the optional image and sprite. The overloads without a fade flag
 * pass true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Blocks.Player;

namespace Core {
	class AdsSetting {

		public static void SetInterstitialAds () {
			
			SetInterstitialAds (true);
		}
		
		public static void SetInterstitialAds (Image refImage) {
			
			SetInterstitialAds (true, refImage);
		}

		public static void SetInterstitialAds (Image refImage, Sprite sp) {
			
			SetInterstitialAds (true, refImage, sp);
		}
		
		public static void SetInterstitialAds (bool fade) {
			Time.timeScale = 0f;
			// FullAdsTime starts at 0, so the first call shows an ad: a call at Time.time 30 sets
			// the next slot to 210, and a call at 100 takes the RunNext branch.
			if (Time.time - FullAdsTime >= 0f) {
				FullAdsTime = Time.time + 180f;
				InterstitialController.GetInstance().DoShowAds();
			} 
			else InterstitialController.GetInstance().RunNext (fade);
		}
		
		public static void SetInterstitialAds (bool fade, Image refImage) {
			Time.timeScale = 0f;
			if (Time.time - FullAdsTime >= 0f) {
				FullAdsTime = Time.time + 180f;
				InterstitialController.GetInstance().DoShowAds();
			} 
			else InterstitialController.GetInstance().RunNext (fade, refImage);
		}

		public static void SetInterstitialAds (bool fade, Image refImage, Sprite sp) {
			Time.timeScale = 0f;
			if (Time.time - FullAdsTime >= 0f) {
				FullAdsTime = Time.time + 180f;
				InterstitialController.GetInstance().DoShowAds();
			} 
			else InterstitialController.GetInstance().RunNext (fade, refImage, sp);
		}

		static float FullAdsTime;


		public static bool VideoOn = false;
		public static bool AdsTime = false;

		static public bool LoginingGameSocial = true;
	}

}
