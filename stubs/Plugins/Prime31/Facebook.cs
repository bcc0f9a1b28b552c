// Stand-in for Prime31's Facebook plug-in (FacebookAndroid, FacebookManager, Facebook Graph calls): a local session for the user and friends that FACEBOOK_USER and FACEBOOK_FRIENDS name, no network; Graph answers come on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
#pragma warning disable CS0067 // failure events that the stand-in never raises

namespace Prime31
{
	public enum FacebookSessionDefaultAudience { Everyone }

	public class P31Error { }

	public static class Utils
	{
		public static void logObject(object obj) { Debug.Log(Describe(obj)); }

		static string Describe(object obj)
		{
			if (obj == null) return "null";
			if (obj is string) return (string)obj;
			var parts = new List<string>();
			if (obj is IDictionary)
			{
				foreach (DictionaryEntry e in (IDictionary)obj) parts.Add(e.Key + ": " + Describe(e.Value));
				return "{" + string.Join(", ", parts) + "}";
			}
			if (obj is IEnumerable)
			{
				foreach (object o in (IEnumerable)obj) parts.Add(Describe(o));
				return "[" + string.Join(", ", parts) + "]";
			}
			return obj.ToString();
		}
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;

		internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
		internal static void ReauthorizationSucceeded() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
	}

	public static class FacebookAndroid
	{
		static bool sessionOpen;
		static readonly List<object> permissions = new List<object>();

		// A start of the player is a new process: no session is open.
		static FacebookAndroid() { Engine.Resetting += logout; }

		public static void init(bool printKeyHash) { }

		// Opens the local session at once for the user the settings name; no read permissions were asked for.
		public static void login()
		{
			Facebook.SignIn();
			sessionOpen = true;
			FacebookManager.SessionOpened();
		}

		public static bool isSessionValid() { return sessionOpen; }

		public static void logout()
		{
			sessionOpen = false;
			permissions.Clear();
		}

		public static List<object> getSessionPermissions() { return new List<object>(permissions); }

		public static void reauthorizeWithPublishPermissions(string[] perms, FacebookSessionDefaultAudience defaultAudience)
		{
			foreach (string p in perms) if (!permissions.Contains(p)) permissions.Add(p);
			FacebookManager.ReauthorizationSucceeded();
		}
	}

	public class FacebookMeResult
	{
		public string id;
		public string name;
	}

	public class FacebookFriend
	{
		public string id;
		public string name;
	}

	public class FacebookFriendsResult
	{
		public List<FacebookFriend> data = new List<FacebookFriend>();
	}

	public class Facebook
	{
		static FacebookFriend me;
		static readonly List<FacebookFriend> friends = new List<FacebookFriend>();

		// FACEBOOK_USER is the signed-in user, "id name" (else the local player); FACEBOOK_FRIENDS the path of a file of
		// that user's friends, one "id name" a line (else none).
		internal static void SignIn()
		{
			string user = Environment.GetEnvironmentVariable("FACEBOOK_USER");
			me = Person(string.IsNullOrEmpty(user) ? "local-player Player" : user);
			friends.Clear();
			string path = Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS");
			if (!string.IsNullOrEmpty(path))
				foreach (string line in File.ReadAllLines(path))
					if (line.Trim() != "") friends.Add(Person(line));
		}

		static FacebookFriend Person(string line)
		{
			string[] parts = line.Trim().Split(new[] { ' ' }, 2);
			return new FacebookFriend { id = parts[0], name = parts[parts.Length - 1] };
		}

		static readonly Facebook _instance = new Facebook();
		public static Facebook instance { get { return _instance; } }

		const string NoSession = "no open Facebook session";

		public void getMe(Action<string, FacebookMeResult> completionHandler)
		{
			bool valid = FacebookAndroid.isSessionValid();
			FacebookRequests.Answer(() => completionHandler(valid ? null : NoSession, valid ? new FacebookMeResult { id = me.id, name = me.name } : null));
		}

		public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
		{
			if (!FacebookAndroid.isSessionValid()) { FacebookRequests.Answer(() => completionHandler(NoSession, null)); return; }
			var result = new FacebookFriendsResult();
			foreach (FacebookFriend f in friends) result.data.Add(new FacebookFriend { id = f.id, name = f.name });
			FacebookRequests.Answer(() => completionHandler(null, result));
		}

		// No pictures can be fetched here: the answer is a blank 50x50 picture (Facebook's small size).
		public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
		{
			FacebookRequests.Answer(() => completionHandler(new Texture2D(50, 50)));
		}

		public void postMessage(string message, Action<string, object> completionHandler)
		{
			if (!FacebookAndroid.isSessionValid()) { FacebookRequests.Answer(() => completionHandler(NoSession, null)); return; }
			Debug.Log("[Facebook] post: " + message);
			FacebookRequests.Answer(() => completionHandler(null, new Dictionary<string, object> { { "message", message } }));
		}
	}

	// Graph requests are answered on the next frame, as from the network, by a manager object in the scene.
	class FacebookRequests : MonoBehaviour
	{
		static FacebookRequests current;
		readonly Queue<Action> answers = new Queue<Action>();

		internal static void Answer(Action answer)
		{
			if (current == null) current = new GameObject("FacebookRequests").AddComponent<FacebookRequests>();
			current.answers.Enqueue(answer);
		}

		void Update()
		{
			for (int n = answers.Count; n > 0; n--) answers.Dequeue()();
		}
	}
}
