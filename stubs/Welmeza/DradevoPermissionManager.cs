// Stand-in for the publisher's platform SDK (not its code): DradevoPermissionManager, the Android
// runtime permissions. Every permission is granted: checks answer true and requests answer
// DRADEVO_PERMISSION_RESULT_ALL_GRANTED at once.
using System;
using System.Collections.Generic;

namespace Welmeza
{
	public enum DradevoPermissionStatus
	{
		DRADEVO_PERMISSION_RESULT_ALL_GRANTED,
		DRADEVO_PERMISSION_RESULT_ONLY_ONE_GRANTED,
		DRADEVO_PERMISSION_RESULT_FIRST_DENIED,
		DRADEVO_PERMISSION_RESULT_DENIED_SETTING,
		DRADEVO_PERMISSION_RESULT_ALLOW_BUT_NO_SHOW
	}

	public class DradevoPermission
	{
		public string PermissionName;
	}

	public class DradevoPermissionResult
	{
		public DradevoPermissionStatus PermissionStatus;
		public List<DradevoPermission> Permissions = new List<DradevoPermission>();
	}

	public static class DradevoPermissionManager
	{
		private static Action<DradevoPermissionResult> s_PermissionCallback;

		public static void SetPermissionCallback(Action<DradevoPermissionResult> callback)
		{
			s_PermissionCallback = callback;
		}

		public static bool IsPermissionGranted(string permission)
		{
			return true;
		}

		public static void RequestPermission(string permission, bool enableChoiceStr, Action<DradevoPermissionResult> callback)
		{
			callback(Granted(permission));
		}

		public static void RequestPermission(string[] permissions, Action<DradevoPermissionResult> callback)
		{
			callback(Granted(permissions));
		}

		public static void ShowPermissionSnack(string permission, bool enableChoiceStr, Action<DradevoPermissionResult> callback)
		{
			callback(Granted(permission));
		}

		public static void ShowDetailPermissionView(string permission, bool enableChoiceStr, Action<DradevoPermissionResult> callback)
		{
			callback(Granted(permission));
		}

		private static DradevoPermissionResult Granted(params string[] permissions)
		{
			DradevoPermissionResult result = new DradevoPermissionResult();
			result.PermissionStatus = DradevoPermissionStatus.DRADEVO_PERMISSION_RESULT_ALL_GRANTED;
			foreach (string name in permissions)
			{
				DradevoPermission permission = new DradevoPermission();
				permission.PermissionName = name;
				result.Permissions.Add(permission);
			}
			return result;
		}
	}
}
