// Stand-in for Prime31's Google Cloud Messaging plugin (GoogleCloudMessaging, GoogleCloudMessagingManager).
// There is no push service here: registration ends in registrationFailedEvent and no notification arrives.
using System;
using System.Collections.Generic;

public static class GoogleCloudMessagingManager
{
	public static event Action<string> registrationSucceededEvent;
	public static event Action<string> registrationFailedEvent;
	public static event Action<Dictionary<string, object>> notificationReceivedEvent;

	internal static void RegistrationFailed(string error)
	{
		registrationFailedEvent?.Invoke(error);
	}
}

public static class GoogleCloudMessaging
{
	public static void register(string gcmSenderId)
	{
		GoogleCloudMessagingManager.RegistrationFailed("SERVICE_NOT_AVAILABLE");
	}

	public static void checkForNotifications()
	{
	}

	public static void cancelAll()
	{
	}
}
