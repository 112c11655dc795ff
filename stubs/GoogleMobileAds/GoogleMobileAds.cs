// Stand-in for the Google Mobile Ads SDK: only the namespace the game imports.
namespace GoogleMobileAds.Api
{
	internal class Placeholder
	{
	}
}
