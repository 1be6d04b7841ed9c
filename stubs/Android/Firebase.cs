// Stand-in of Firebase: the messaging and instance-id services and a token per device.
using System;
using System.Collections.Generic;
using System.IO;
using Android.OS;

namespace Firebase.Iid
{
	public class FirebaseInstanceIdService : Android.App.Service
	{
		public virtual void OnTokenRefresh()
		{
		}
	}

	public class FirebaseInstanceId
	{
		public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

		/// <summary>
		/// Made once per device data folder.
		/// </summary>
		public string Token
		{
			get
			{
				var path = DeviceData.Path("firebase_token");
				if (!File.Exists(path))
				{
					File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(path);
			}
		}
	}
}

namespace Firebase.Messaging
{
	public class FirebaseMessagingService : Android.App.Service
	{
		public virtual void OnMessageReceived(RemoteMessage message)
		{
		}
	}

	public class RemoteMessage
	{
		public RemoteMessage(string from, IDictionary<string, string> data)
		{
			From = from;
			Data = data;
		}

		public string From { get; }

		public IDictionary<string, string> Data { get; }
	}
}
