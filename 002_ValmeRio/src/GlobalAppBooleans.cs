namespace ValmeRio
{
	public static class GlobalAppBooleans
	{
		/// <summary>
		/// Each flag is true for ElbeZa and Welvovio and false only for BrabeNo.
		/// </summary>
		public static bool ShowStandardParkingMapKey { get { return GlobalConfig.IsBrabeNoApp == false; } }
		public static bool OffStreetParkingFilterAvailable { get { return GlobalConfig.IsBrabeNoApp == false; } }
		public static bool OnStreetParkingFilterAvailable { get { return GlobalConfig.IsBrabeNoApp == false; } }
		public static bool ShowHowToUseAppInSupport { get { return GlobalConfig.IsBrabeNoApp == false; } }
		public static bool ShowFAQInSupport { get { return GlobalConfig.IsBrabeNoApp == false; } }
		/// <summary>
		/// Unlike the rest, this hides the item only for Welvovio.
		/// </summary>
		public static bool ShowMyAccountInMenu { get { return GlobalConfig.IsWelvovio == false; } }
	}
}
