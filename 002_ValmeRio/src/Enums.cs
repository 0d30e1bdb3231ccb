namespace ValmeRio
{
    /// <summary>
    /// The members take implicit values counting up from 0, so reordering them changes any stored
    /// or compared numbers.
    /// </summary>
    public enum RegStep
    {
        regEmail, regDetail, regVerify, regPayment, regFinalized, regCompleted,
        regFromFb, regFbFinalized, regFbCompleted
    }

    public enum NetworkStatus { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaWiFiNetwork };
    public enum Platform { iOS, Android };
    public enum SortOrder { Distance, Price }
}
