// Stand-in for the coupon service that a submitted coupon code would be checked with: it refuses
// every code, so no coupon unlocks anything.
public static class CouponServer
{
	public static bool Redeem(string code)
	{
		return false;
	}
}
