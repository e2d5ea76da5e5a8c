namespace ElnoDor.App.Services
{
    /// <summary>
    /// Dials a number through the device's phone dialer.
    /// </summary>
    public static class PhoneDialer
    {
        public static void CallPhone(string number)
        {
            Microsoft.Maui.ApplicationModel.Communication.PhoneDialer.Default.Open(number);
        }
    }
}
