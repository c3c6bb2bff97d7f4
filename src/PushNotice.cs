/// <summary>
/// Stand-in for the device's local notifications (the reminders set when the game goes to the background): this
/// machine shows none, so there is nothing to add or clear.
/// </summary>
public class PushNotice
{
    public static void AddNotification()
    {
    }

    public static void CleanNotification()
    {
    }
}
