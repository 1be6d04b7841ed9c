// Stand-in of Azure Notification Hubs: keeps each device token's tags as the hub would, and prints each change.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Android.Content;

namespace WindowsAzure.Messaging
{
	public class NotificationHub
	{
		static readonly ConcurrentDictionary<string, string[]> registrations = new ConcurrentDictionary<string, string[]>();

		public NotificationHub(string notificationHubPath, string connectionString, Context context)
		{
		}

		public IReadOnlyDictionary<string, string[]> Registrations => registrations;

		public void Register(string pnsHandle, params string[] tags)
		{
			registrations[pnsHandle] = tags;
			Console.WriteLine($"hub: registered {pnsHandle} with tags {string.Join(",", tags)}");
		}

		public void UnregisterAll(string pnsHandle)
		{
			registrations.TryRemove(pnsHandle, out _);
			Console.WriteLine($"hub: unregistered {pnsHandle}");
		}
	}
}
