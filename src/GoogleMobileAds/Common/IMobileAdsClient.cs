/*
 * Single-method contract whose Initialize call takes an application id string.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	public interface IMobileAdsClient
	{
		void Initialize(string appId);
	}
}
