// Stand-in for the Vibration plugin (Android vibrator bridge): there is no device, so nothing vibrates.
public static class Vibration
{
    public static void Vibrate(long milliseconds) { }
}
