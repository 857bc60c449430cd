namespace com.garnorex.pay
{
    /// <summary>
    /// The results the payment plugin (and the payment window's close button) hand to
    /// XYPay.XYPayResult.
    /// </summary>
    public static class XYPayNativeConstants
    {
        public const string PLUGIN_RESPONSE_RESULT_SUCCESS = "SUCCESS";
        public const string PLUGIN_RESPONSE_RESULT_FAILED = "FAILED";
        public const string PLUGIN_RESPONSE_RESULT_CLOSED = "CLOSED";
    }
}
