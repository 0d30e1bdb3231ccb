/*
 * Groups one image view and three text views of a list cell so they can be kept together and
 * reused without looking them up again.
 */
using Android.Util;
using Android.Views;
using Android.Widget;
using AHelper = ValmeRio.Droid.Utilities.AndroidUtilities;
using AddUtility = ValmeRio.Droid.Utilities.AddressUtilities;
using Java.Util;
using Android.Runtime;
using ValmeRio.Helpers;
using ValmeRio.Models;
using UModels = ValmeRio.Models;
using Android.Text;
using Android.Text.Style;
using Setting = ValmeRio.Droid.Settings.Setting;
using Android.Text.Format;

namespace ValmeRio.Droid.ViewHolders
{
    /// <summary>
    /// Derives from Java.Lang.Object, which lets an instance be passed to Android APIs that take
    /// Java objects, such as a view's tag.
    /// </summary>
    public class CellDefaultStyleViewHolder : Java.Lang.Object
    {
        public ImageView ImgDirView { set; get; }

        public TextView TitleView { set; get; }

        public TextView SubTitleView { set; get; }

        public TextView AccessoryInfo { set; get; }
    }
}
