// Stand-in for the OneSignal push-notification SDK (OneSignal, its UnityBuilder, OSNotification* and
// OneSignalPush.MiniJSON.Json.Serialize): called members only. A push-service stand-in: there is no push server;
// every call is recorded in public static fields that tests read, and answered plainly on the call
// (IdsAvailable gives the local player id, and a push token only once RegisterForPushNotifications was called).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class OSNotificationPayload
{
	public string body;
	public Dictionary<string, object> additionalData;
}

public class OSNotification
{
	public enum DisplayType { Notification, InAppAlert, None }

	public DisplayType displayType;
	public OSNotificationPayload payload;
}

public class OSNotificationAction
{
	public string actionID;
}

public class OSNotificationOpenedResult
{
	public OSNotificationAction action;
	public OSNotification notification;
}

public class OneSignal
{
	public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }

	public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

	public delegate void NotificationReceived(OSNotification notification);
	public delegate void NotificationOpened(OSNotificationOpenedResult result);
	public delegate void IdsAvailableCallback(string playerID, string pushToken);
	public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
	public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

	public class UnityBuilder
	{
		public string appID;
		public string googleProjectNumber;
		public NotificationReceived notificationReceivedDelegate;
		public NotificationOpened notificationOpenedDelegate;
		public OSInFocusDisplayOption inFocusDisplayType;
		public Dictionary<string, bool> iOSSettings;

		public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate)
		{
			notificationReceivedDelegate = inNotificationReceivedDelegate;
			return this;
		}

		public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
		{
			notificationOpenedDelegate = inNotificationOpenedDelegate;
			return this;
		}

		public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
		{
			inFocusDisplayType = display;
			return this;
		}

		public UnityBuilder Settings(Dictionary<string, bool> settings)
		{
			iOSSettings = settings;
			return this;
		}

		public void EndInit()
		{
			initializedBuilder = this;
			playerId = Guid.NewGuid().ToString();
		}
	}

	// What was called, for tests to read.
	public static LOG_LEVEL logLevel, visualLogLevel;
	/// <summary>The builder whose EndInit ran (with the app id and the notification handlers).</summary>
	public static UnityBuilder initializedBuilder;
	/// <summary>The local player id, made at EndInit.</summary>
	public static string playerId;
	public static bool registeredForPushNotifications;
	public static Dictionary<string, string> sentTags = new Dictionary<string, string>();
	public static List<Dictionary<string, object>> postedNotifications = new List<Dictionary<string, object>>();

	public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel)
	{
		logLevel = inLogLevel;
		visualLogLevel = inVisualLevel;
	}

	public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
	{
		return new UnityBuilder { appID = appID, googleProjectNumber = googleProjectNumber };
	}

	public static void RegisterForPushNotifications()
	{
		registeredForPushNotifications = true;
	}

	public static void SendTag(string tagName, string tagValue)
	{
		sentTags[tagName] = tagValue;
	}

	public static void SendTags(Dictionary<string, string> tags)
	{
		foreach (KeyValuePair<string, string> tag in tags)
			sentTags[tag.Key] = tag.Value;
	}

	/// <summary>Answers on the call: the local player id and, once registered, a local stand-in push token (else null).</summary>
	public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
	{
		inIdsAvailableDelegate(playerId, registeredForPushNotifications && playerId != null ? "stand-in-push-token" : null);
	}

	/// <summary>Records the notification and answers success with its index in postedNotifications.</summary>
	public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess inOnPostNotificationSuccess, OnPostNotificationFailure inOnPostNotificationFailure)
	{
		postedNotifications.Add(data);
		if (inOnPostNotificationSuccess != null)
			inOnPostNotificationSuccess(new Dictionary<string, object> { { "id", (postedNotifications.Count - 1).ToString(CultureInfo.InvariantCulture) } });
	}
}

namespace OneSignalPush.MiniJSON
{
	/// <summary>Writes dictionaries, lists, strings, numbers, bools and null as JSON text.</summary>
	public static class Json
	{
		public static string Serialize(object obj)
		{
			var builder = new StringBuilder();
			_Write(builder, obj);
			return builder.ToString();
		}

		static void _Write(StringBuilder builder, object value)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string || value is char)
			{
				_WriteString(builder, value.ToString());
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				builder.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					if (!first)
						builder.Append(',');
					_WriteString(builder, entry.Key.ToString());
					builder.Append(':');
					_Write(builder, entry.Value);
					first = false;
				}
				builder.Append('}');
			}
			else if (value is IEnumerable)
			{
				builder.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first)
						builder.Append(',');
					_Write(builder, item);
					first = false;
				}
				builder.Append(']');
			}
			else if (value is IConvertible && !(value is Enum) && !(value is DateTime))
			{
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else
			{
				_WriteString(builder, value.ToString());
			}
		}

		static void _WriteString(StringBuilder builder, string text)
		{
			builder.Append('"');
			foreach (char c in text)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ')
							builder.Append("\\u").Append(((int)c).ToString("x4"));
						else
							builder.Append(c);
						break;
				}
			}
			builder.Append('"');
		}
	}
}
