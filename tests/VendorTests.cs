using Prot.ServerObjs.Req;
using Util;
using Vendors;
using Xunit;

public class VendorTests
{
	private static APInfo Ap(bool _Verified, bool _IsCP, bool _Locked, string _Password)
	{
		APInfo ap = new APInfo();
		ap.Name = "Spot";
		ap.Verified = _Verified;
		ap.IsCP = _IsCP;
		ap.Locked = _Locked;
		ap.Password = _Password;
		return ap;
	}

	[Fact]
	public void GuiCategory_OfVerifiedCaptiveLockedAndOpenAps()
	{
		IVendor vendor = Vendor.Current;
		// Counters grow on each CalcGuiCategory call, so they are reset for the totals below to be
		// exact.
		vendor.ResetSummaryCategories();
		string[] names = vendor.SpotsSummaryCategoriesNames;

		Assert.Equal("Verified", names[vendor.CalcGuiCategory(Ap(true, false, false, null))]);
		// Verified wins over a locked spot with a password.
		Assert.Equal("Verified", names[vendor.CalcGuiCategory(Ap(true, false, true, "key"))]);
		Assert.Equal("Sign-in", names[vendor.CalcGuiCategory(Ap(false, true, false, null))]);
		// Locked with no password stays Locked even when verified.
		Assert.Equal("Locked", names[vendor.CalcGuiCategory(Ap(true, false, true, null))]);
		Assert.Equal("Open", names[vendor.CalcGuiCategory(Ap(false, false, false, null))]);
		Assert.Equal(new int[] { 2, 1, 1, 1 }, vendor.SpotsSummaryCategoriesCounter);
	}

	[Fact]
	public void Priority_RanksKeyedLockedOverVerifiedOverOpen_AndRepeatsOnlyThose()
	{
		APInfo keyed = Ap(false, false, true, "key");
		APInfo verified = Ap(true, false, false, null);
		APInfo open = Ap(false, false, false, null);
		APInfo placeholder = Ap(false, false, true, BaseParams.InitCfg.UnknownSpotPassword);

		Assert.True(Vendor.Current.CalcPriority(keyed) > Vendor.Current.CalcPriority(verified));
		Assert.True(Vendor.Current.CalcPriority(verified) > Vendor.Current.CalcPriority(open));
		Assert.True(Vendor.Current.IsInRepeatCycle(keyed));
		Assert.False(Vendor.Current.IsInRepeatCycle(open));
		// The configured unknown-spot password counts as no key, so this spot is not repeated.
		Assert.False(Vendor.Current.IsInRepeatCycle(placeholder));
		Assert.Contains("Vendor: None", Prot.Profs.UserAgentString);
	}

	[Fact]
	public void VendorParams_FromRegistryDecideInternetCheckAndUserFlags()
	{
		IVendor vendor = Vendor.Current;
		RegKey reg = new RegKey();
		APInfo verified = Ap(true, false, false, null);
		APInfo portal = Ap(false, true, false, null);
		portal.LoginType = ELoginType.ACCEPT_TERMS;
		try
		{
			// Registry changes take effect only after LoadVendorParams.
			reg.Set(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.ALWAYS_VERIFY_INTERNET], false);
			Vendor.LoadVendorParams();
			Assert.True(vendor.SkipInternetCheck(verified));
			Vendor.SetForceInternetCheck();
			// A forced check covers one call only; the next call skips again.
			Assert.False(vendor.SkipInternetCheck(verified));
			Assert.True(vendor.SkipInternetCheck(verified));
			Assert.False(vendor.IsUserFlagDenied(portal));
			Assert.True(vendor.StayConnectedToThisCP(portal));

			reg.Set(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.ALWAYS_VERIFY_INTERNET], true);
			reg.Set(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.B_CPACCEPT_TERMS_CONNECT], false);
			Vendor.LoadVendorParams();
			Assert.False(vendor.SkipInternetCheck(verified));
			Assert.True(vendor.IsUserFlagDenied(portal));
		}
		finally
		{
			// Remove both values and reload so later tests see the defaults.
			reg.DeleteValue(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.ALWAYS_VERIFY_INTERNET]);
			reg.DeleteValue(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.B_CPACCEPT_TERMS_CONNECT]);
			Vendor.LoadVendorParams();
		}
	}
}
