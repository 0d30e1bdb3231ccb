#pragma warning disable 1591

namespace BrabeNo.Droid
{
	public partial class Resource
	{
		public class Array
		{
			public const int flashing_images = 2131296256;
			public const int notification_interval = 2131296257;

			static Array()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Array()
			{
			}
		}

		public class Attribute
		{
			public const int centerImage = 2130771968;
			public const int flashingImages = 2130771969;
			public const int assitiveText = 2130771970;
			public const int hintText = 2130771971;
			public const int leadingIcon = 2130771972;
			public const int trailingIcon = 2130771973;
			public const int segments = 2130771974;
			public const int src = 2130771975;
			public const int title = 2130771976;
			public const int titleColor = 2130771977;

			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute()
			{
			}
		}

		public class Color
		{
			public const int accessBackground = 2131492864;
			public const int accessText = 2131492865;
			public const int accessviewnormalbk = 2131492866;
			public const int actionButtonBackground = 2131492867;
			public const int activeText = 2131492868;
			public const int borderInactive = 2131492869;
			public const int colorInactive = 2131492870;
			public const int dark_blue = 2131492871;
			public const int dark_gray = 2131492872;
			public const int dark_green = 2131492873;
			public const int dark_red = 2131492874;
			public const int green = 2131492875;
			public const int primaryText = 2131492876;
			public const int white = 2131492877;

			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color()
			{
			}
		}

		public class Drawable
		{
			public const int closewhite = 2130837504;
			public const int connectboomgate = 2130837505;
			public const int drop_down_list_dark_blue_border = 2130837506;
			public const int enter = 2130837507;
			public const int exit = 2130837508;
			public const int flash_ring = 2130837509;
			public const int Icon = 2130837510;
			public const int laneborderSelector = 2130837511;
			public const int nestedEnter = 2130837512;
			public const int nestedExit = 2130837513;
			public const int password = 2130837514;
			public const int pedDoor = 2130837515;
			public const int phoneIcon = 2130837516;
			public const int roundTicked = 2130837517;
			public const int smile = 2130837518;
			public const int thumb = 2130837519;
			public const int ticked = 2130837520;
			public const int TriangleWarning = 2130837521;
			public const int username = 2130837522;
			public const int wrong = 2130837523;

			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}
		}

		public partial class Style
		{
			public const int AppTheme = 2131623936;
			public const int textEditorActiveAppearance = 2131623937;
			public const int textEditorErrorAppearance = 2131623938;
			public const int textEditorInactiveAppearance = 2131623939;
			public const int textEditorVerifiedAppearance = 2131623940;
		}

		public class Styleable
		{
			public static int[] AccessFlashView = new int[] { 2130771968, 2130771969 };
			public const int AccessFlashView_centerImage = 0;
			public const int AccessFlashView_flashingImages = 1;
			public static int[] AttrTextEditor = new int[] { 2130771970, 2130771971, 2130771972, 2130771973 };
			public const int AttrTextEditor_assitiveText = 0;
			public const int AttrTextEditor_hintText = 1;
			public const int AttrTextEditor_leadingIcon = 2;
			public const int AttrTextEditor_trailingIcon = 3;
			public static int[] SegmentView = new int[] { 2130771974 };
			public const int SegmentView_segments = 0;
			public static int[] TitledImageView = new int[] { 2130771975, 2130771976, 2130771977 };
			public const int TitledImageView_src = 0;
			public const int TitledImageView_title = 1;
			public const int TitledImageView_titleColor = 2;

			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Styleable()
			{
			}
		}
	}
}
#pragma warning restore 1591
