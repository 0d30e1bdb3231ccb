namespace ValmeRio
{
    /// <summary>
    /// The members take implicit values counting up from 0, so reordering them changes any stored
    /// or compared numbers.
    /// </summary>
    public enum RegStep
    {
        regEmail, regDetail, regVerify, regPayment, regFinalized, regCompleted,
        regFromFb, regFbFinalized, regFbCompleted,
        // Names the Android register screen steps through with ++: e-mail, details (registers),
        // verify, payment, finalise, completed; the Facebook step is followed by its own completed.
        REG_EMAIL = regEmail, REG_DETAIL = regDetail, REQ_VERIFY = regVerify, REG_PAYMENT = regPayment,
        REG_FINALISE = regFinalized, REG_COMPLETED = regCompleted, REG_FB = regFbFinalized, REG_COMPLETED_BACK = regFbCompleted
    }

    public enum NetworkStatus { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaWiFiNetwork };
    public enum SortOrder { Distance, Price }
}
namespace ValmeRio.Helpers
{
    public enum Platform { iOS, Android };
}
