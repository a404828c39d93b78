// Device stand-in for Android Goodies: prints what the phone would do.
using System;

namespace DeadMosquito.AndroidGoodies
{
    public static class AGDialer
    {
        public static void PlacePhoneCall(string phoneNumber) { Console.WriteLine("Calling " + phoneNumber); }
    }

    public static class AGFlashLight
    {
        public static void Enable() { Console.WriteLine("Flashlight on"); }
        public static void Disable() { Console.WriteLine("Flashlight off"); }
    }
}
