// Stand-in for the publisher's platform SDK (not its code): DradevoPush, the push settings. No push
// service runs here; the settings are taken and every request succeeds.
using System;
using SimpleJSON;

namespace Welmeza
{
	public class DradevoPush
	{
		private static DradevoPush s_Instance;

		public static DradevoPush Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new DradevoPush();
				}
				return s_Instance;
			}
		}

		private bool m_AlarmOn;

		public void SetDradevoPushToken(Action<bool, DradevoException> callback)
		{
			callback(true, null);
		}

		public void AlarmOn(Action<bool, DradevoException> callback)
		{
			m_AlarmOn = true;
			callback(true, null);
		}

		public void AlarmOff(Action<bool, DradevoException> callback)
		{
			m_AlarmOn = false;
			callback(true, null);
		}

		public void Response(REQUEST_DESC requestDesc, JSONNode root)
		{
			DradevoNotice.Respond(requestDesc, root);
		}
	}
}
