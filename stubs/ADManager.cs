// Stand-in for the ad service that Game_Controller calls: no ad SDK is rebuilt. Each call prints what
// the service would show or hide.
using UnityEngine;

public class ADManager : MonoBehaviour {

	public static ADManager Instance;

	void Start () {

		if(Instance == null)
		{
			Instance = this;
		}
	}

	public void ShowBannerTopLeft () { print ("Ad service: show banner TopLeft"); }
	public void ShowBannerTopRight () { print ("Ad service: show banner TopRight"); }
	public void ShowBannerBottomLeft () { print ("Ad service: show banner BottomLeft"); }
	public void ShowBannerBottomRight () { print ("Ad service: show banner BottomRight"); }
	public void HideBannerTopLeft () { print ("Ad service: hide banner TopLeft"); }
	public void HideBannerTopRight () { print ("Ad service: hide banner TopRight"); }
	public void HideBannerBottomLeft () { print ("Ad service: hide banner BottomLeft"); }
	public void HideBannerBottomRight () { print ("Ad service: hide banner BottomRight"); }
	public void GamePlay () { print ("Ad service: show interstitial GamePlay"); }
}
