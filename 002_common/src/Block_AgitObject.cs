/*
 * Builds a clickable agit decoration for the siege office held by the player's guild and drives
 * its daily reward claim. Refresh clears the children, loads the office's winner prefab, then asks
 * the server about the daily reward and shows the prefab's reward_on child only once the reward's
 * time limit has passed. A click repeats that check with visible errors and, when the limit has
 * passed, claims the reward and hides the indicator again. _goRewardOn is shared by both paths.
 */
using UnityEngine;
using common;

public class Block_AgitObject : MonoBehaviour
{
	public enum TYPE
	{
		SIEGE_REWARD = 0,
	}

	public TYPE _type;

	bool _initialize;
	GameObject _goObject;
	GameObject _goRewardOn;


	public void Refresh()
	{
		// Clears the previously instantiated prefab so repeated refreshes don't stack objects.
		transform.DestroyChildren();

		switch (_type)
		{
			case TYPE.SIEGE_REWARD:
				RefreshSiegeReward();
				break;
		}
	}

	void RefreshSiegeReward()
	{
		// Picks the siege entry whose office belongs to the owner's guild; with no match the block
		// stays empty.
		var siegeData = SiegeManager.instance._dicData.Values.Find(x => x._siegeOffice.guild_seq == GameGlobal.Instance().OwnerInfo.guildSeq);
		if (siegeData == null)
			return;

		var officeInfo = DataManager.instance._dicSiegeOfficeInfo.Get(siegeData._siegeOffice.office_id);
		if (officeInfo == null)
			return;

		string path = string.Format("Prefab/Agit/{0}", officeInfo.winnerAgitObject);
		_goObject = ResourceManager.Instantiate(path, transform, gameObject.layer);
		if (_goObject == null)
		{
			PopupManager.ShowToastID("data_error");
			return;
		}
		var reward_on = util.FindChildRecursive(_goObject.transform, "reward_on");
		if (reward_on != null)
		{
			_goRewardOn = reward_on.gameObject;
		}

		if (_goRewardOn != null)
			_goRewardOn.SetActive(false);

		UIEventListener.Get(_goObject).onClick = OnButton_btn_click;

		// This callback only ever turns the indicator on; a failed request, an error result or
		// remaining time leaves it hidden.
		WebNetworkMgr.instance.SendSiegeCheckDailyReward(pw =>
		{
			if (pw._Success == false)
			{
				return;
			}

			var packet = pw._ReceivePacket as ObveVik.Packet.PacketReceiveSiegeCheckDailyReward;
			if (packet.rep.result != common.msg.result.code.ok)
			{
				return;
			}

			// A positive difference means the limit is still ahead, e.g. limit 1000 and now 900
			// leaves 100, so the reward isn't claimable yet.
			long _remainTime = TimeManager.ToUTCTime(packet.rep.timeLimit) - TimeManager.GetCurrntUTCTime();
			if (_remainTime > 0)
			{
				return;
			}

			if (_goRewardOn != null)
				_goRewardOn.SetActive(true);
		}, siegeData._siegeOffice.office_id, siegeData._siegeOffice.season_id);
	}

	void OnButton_btn_click(GameObject go)
	{
		switch (_type)
		{
			case TYPE.SIEGE_REWARD:
				ProcessSiegeRewardClick();
				break;
		}
	}

	void ProcessSiegeRewardClick()
	{
		if (GuildManager.instance.ProcessIsGuildActivityPossible() == false)
			return;

		var siegeData = SiegeManager.instance._dicData.Values.Find(x => x._siegeOffice.guild_seq == GameGlobal.Instance().OwnerInfo.guildSeq);
		if (siegeData == null)
		{
			PopupManager.ShowToastID("data_error");
			return;
		}

		var officeInfo = DataManager.instance._dicSiegeOfficeInfo.Get(siegeData._siegeOffice.office_id);
		if (officeInfo == null)
		{
			PopupManager.ShowToastID("data_error");
			return;
		}

		// The server is asked again before claiming, so a stale indicator can't lead to an early
		// claim request.
		WebNetworkMgr.instance.SendSiegeCheckDailyReward(pw =>
		{
			if (pw._Success == false)
			{
				if (pw._ReceivePacket != null)
				{
					var packet = pw._ReceivePacket as ObveVik.Packet.PacketReceiveSiegeCheckDailyReward;
					PopupManager.ShowToastID(((common.msg.result.code)System.Enum.ToObject(typeof(common.msg.result.code), packet.result)).ToString());
				}
				else
				{
					PopupManager.ShowToastID("network_error");
				}
				return;
			}

			var packet0 = pw._ReceivePacket as ObveVik.Packet.PacketReceiveSiegeCheckDailyReward;
			if (packet0.rep.result != common.msg.result.code.ok)
			{
				PopupManager.ShowToastID("network_error", packet0.result);
				return;
			}

			long _remainTime = TimeManager.ToUTCTime(packet0.rep.timeLimit) - TimeManager.GetCurrntUTCTime();
			if (_remainTime > 0)
			{
				PopupManager.ShowToastID("siege_error_daily_reward_remain_time", _remainTime);
				return;
			}

			WebNetworkMgr.instance.SendSiegeGetDailyReward(pw2 =>
			{
				if (pw2._Success == false)
				{
					if (pw2._ReceivePacket != null)
					{
						var packet2 = pw2._ReceivePacket as ObveVik.Packet.PacketReceiveSiegeGetDailyReward;
						PopupManager.ShowToastID(((common.msg.result.code)System.Enum.ToObject(typeof(common.msg.result.code), packet2.result)).ToString());
					}

					return;
				}

				// Hiding the indicator after a successful claim keeps it matching the server state
				// until the next refresh.
				if (_goRewardOn != null)
					_goRewardOn.SetActive(false);

				PopupManager.ShowToastID("siege_daily_reward_success");
			}, siegeData._siegeOffice.office_id, siegeData._siegeOffice.season_id);
		}, siegeData._siegeOffice.office_id, siegeData._siegeOffice.season_id);
	}
}
