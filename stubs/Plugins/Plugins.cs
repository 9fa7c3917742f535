// Stand-ins for the ad components and the phone's share sheet. They show no ad and share nothing:
// each prints what would have happened.
using UnityEngine;

public class AdmobVNTIS : MonoBehaviour
{
	public void showBanner() { World.Current.Out.WriteLine("ad: banner shown"); }
	public void hideBanner() { World.Current.Out.WriteLine("ad: banner hidden"); }
}

public class AdmobVNTIS_Interstitial : MonoBehaviour
{
	public void showInterstitial() { World.Current.Out.WriteLine("ad: interstitial shown"); }
}

public class Share : MonoBehaviour
{
	public void ShareNow() { World.Current.Out.WriteLine("share: share sheet opened"); }
}
