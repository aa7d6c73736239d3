// Stand-in for the Facebook SDK sign-in (Facebook.Unity): no network; a login answers at once as a
// stand-in account whose user id is made from this device's id.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult { string Error { get; } bool Cancelled { get; } }
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
		public string TokenString { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
	}

	class LoginResult : ILoginResult
	{
		public AccessToken AccessToken { get; set; }
		/// <summary>
		/// Always null here, and Cancelled is always false: unlike the SDK, no login in this stub
		/// ever fails or is cancelled.
		/// </summary>
		public string Error { get { return null; } }
		public bool Cancelled { get { return false; } }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}
		/// <summary>
		/// Empty here, while the SDK logs an app activation event.
		/// </summary>
		public static void ActivateApp() { }
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			string id = SystemInfo.deviceUniqueIdentifier;
			AccessToken.CurrentAccessToken = new AccessToken { UserId = "fb" + id.Substring(0, 12), TokenString = id, Permissions = new List<string>(permissions ?? new string[0]) };
			callback?.Invoke(new LoginResult { AccessToken = AccessToken.CurrentAccessToken });
		}
		public static void LogOut() { AccessToken.CurrentAccessToken = null; }
	}
}
