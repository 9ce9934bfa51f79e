/*
 * Checks that each FCM data entry posts a notification and writes a log line, that no channel is
 * made below API 26, and that CloseApplication finishes the activity; each test starts the app
 * with Launched.Start and then reads Phone.Current.
 */
using Firebase.Messaging;
using MauiCSharpInteropWebView.Platforms.Android;

namespace MauiCSharpInteropWebView.Tests;

public class AndroidTests
{
    /// <summary>
    /// Log.Debug writes each line as priority/tag: message, so every expected line from the service
    /// starts with this prefix.
    /// </summary>
    const string Tag = "D/MyFirebaseMsgService: ";

    [Fact]
    public void EachDataEntryPostsANotification()
    {
        Launched.Start();

        new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage("sender-1", new Dictionary<string, string> { ["Goal!"] = "2-1", ["Bet"] = "won" }));

        var notifications = Phone.Current.Notifications;
        var channel = notifications.Channels["fcm_default_channel"];
        Assert.Equal(("Default Channel", "Firebase Cloud Messages appear in this channel"), (channel.Name, channel.Description));
        // Each entry gives one notification, with the key as its title and the value as its text;
        // two shown values also mean the two notifications got distinct ids.
        Assert.Equal([("Goal!", "2-1"), ("Bet", "won")], notifications.Shown.Values.Select(shown => (shown.Title, shown.Text)));
        Assert.All(notifications.Shown.Values, shown =>
            Assert.Equal(("fcm_default_channel", Resource.Drawable.landingblue, true, 1), (shown.ChannelId, shown.SmallIcon, shown.AutoCancel, shown.Priority)));
        Assert.Equal([Tag + "From: sender-1", Tag + "Message data payload: {Goal!=2-1, Bet=won}"], Phone.Current.Log.Skip(1));
    }

    [Fact]
    public void EmptyDataPostsAndLogsNothing()
    {
        Launched.Start();

        new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage("sender-1", new Dictionary<string, string>()));

        Assert.Empty(Phone.Current.Notifications.Shown);
        // An empty payload logs only the sender and posts nothing.
        Assert.Equal([Tag + "From: sender-1"], Phone.Current.Log.Skip(1));
    }

    [Fact]
    public void BeforeApi26NoChannelIsCreated()
    {
        // Channels exist from API 26, so at level 25 the service must skip creating the channel
        // and still post the notification.
        Launched.Start(phone => phone.ApiLevel = 25);

        new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage("sender-1", new Dictionary<string, string> { ["Goal!"] = "2-1" }));

        Assert.Empty(Phone.Current.Notifications.Channels);
        Assert.Single(Phone.Current.Notifications.Shown);
    }

    [Fact]
    public void CloseApplicationQuitsTheApp()
    {
        var activity = Launched.Start();

        new CloseApplication().closeApplication();

        Assert.True(activity.IsFinishing);
    }
}
