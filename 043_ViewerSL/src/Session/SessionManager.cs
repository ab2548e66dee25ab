/*
 * Stores session values on the server by sending a form-encoded POST to a page on the host and
 * port the application was loaded from. Both SetSession overloads build the address the same way
 * and start the upload asynchronously, so they return before the server answers. ClearAllSession
 * sends an empty body through the dictionary overload.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;

namespace Viewer_SL.Session
{
	public class SessionManager
	{
		public static void SetSession(string key, string value)
		{
			var webClient = new WebClient();
			string address =
				string.Format(
					"http://{0}/{1}",
					string.Format("{0}:{1}", Application.Current.Host.Source.Host, Application.Current.Host.Source.Port),
					SessionManager.page_session);
			// Null keys or values become empty strings and are URL-escaped, so key "a b" with a
			// null value gives "a%20b=".
			string text = string.Format("{0}={1}", Uri.EscapeDataString(key ?? string.Empty), Uri.EscapeDataString(value ?? string.Empty));
			var address2 = new Uri(address);
			webClient.Headers["Content-Type"] = "application/x-www-form-urlencoded";
			webClient.UploadStringCompleted += delegate(object sender1, UploadStringCompletedEventArgs e1)
				{
				};
			webClient.UploadStringAsync(address2, "POST", text);
		}

		public static void SetSession(IDictionary<string, string> collection, UploadStringCompletedEventHandler eventHandler = null)
		{
			var webClient = new WebClient();
			string address =
				string.Format(
					"http://{0}/{1}",
					string.Format("{0}:{1}", Application.Current.Host.Source.Host, Application.Current.Host.Source.Port),
					SessionManager.page_session);
			string text = string.Empty;
			if (collection.Count > 0)
			{
				IEnumerator<KeyValuePair<string, string>> enumerator = collection.GetEnumerator();
				while (enumerator.MoveNext())
				{
					// Every pair gets a trailing "&", so {a:1, b:2} yields "a=1&b=2&".
					text += string.Format(
						"{0}={1}",
						Uri.EscapeDataString(enumerator.Current.Key ?? string.Empty),
						Uri.EscapeDataString(enumerator.Current.Value ?? string.Empty));
					text += "&";
				}
			}
			var address2 = new Uri(address);
			webClient.Headers["Content-Type"] = "application/x-www-form-urlencoded";
			// Without a handler, the caller gets no notice when the upload completes or fails.
			if (eventHandler != null)
			{
				webClient.UploadStringCompleted += eventHandler;
			}
			webClient.UploadStringAsync(address2, "POST", text);
		}

		public static void ClearAllSession(UploadStringCompletedEventHandler eventHandler = null)
		{
			IDictionary<string, string> dictionary = new Dictionary<string, string>();
			SessionManager.SetSession(dictionary, eventHandler);
		}

		/// <summary>
		/// This page name is appended after host:port.
		/// </summary>
		private static string page_session = "Login.aspx";
	}
}
