// Stand-in for the ad service (AdMob): it shows no ads. A plain object, so `instance` exists
// without any scene object.
using System.Collections;

public class AdMobManager
{
    public static readonly AdMobManager instance = new AdMobManager();

    public void CountRound()
    {
    }

    public IEnumerator ShowAdvertising()
    {
        yield break;
    }

    public void HideBanner()
    {
    }

    public IEnumerator ShowInterstitial()
    {
        yield break;
    }
}
