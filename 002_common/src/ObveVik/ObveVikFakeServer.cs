/*
 * Answers client requests locally instead of over the network, with generated or fixed data. A
 * lazily created singleton holds a table that maps each SendType to a handler. Process checks that
 * the request has a handler and, when asked, locks UI input and shows a wait popup. It then starts
 * a coroutine on GameGlobal. The coroutine waits one frame and one second, runs the handler, which
 * stores a receive packet on the wrapper, and calls the wrapper's _ReceiveJsonCb. Finally it
 * restores input and hides the popup.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using ObveVik;
using ObveVik.Packet;
using GodLib;

//
// ObveVik FakeServer
//

namespace ObveVik
{
    public class ObveVikFakeServer
    {
        private static ObveVikFakeServer _instance = null;

        /// <summary>
        /// The first access creates the instance and builds the handler table. Only instances
        /// obtained here have a table: one made with the public constructor keeps a null table,
        /// because Initialize is private.
        /// </summary>
        public static ObveVikFakeServer _Instance 
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new ObveVikFakeServer();
                    _instance.Initialize();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Each handler is expected to store its reply in packetWrapper._ReceivePacket before the
        /// coroutine calls _ReceiveJsonCb.
        /// </summary>
        private Dictionary<SendType, System.Action<PacketWrapper>> _dicProccessFunc;

        public ObveVikFakeServer(){}
        private void Initialize()
        {
            // Dictionary.Add throws on a duplicate key, so each SendType can be registered only
            // once.
            _dicProccessFunc = new Dictionary<ObveVik.Packet.SendType, System.Action<PacketWrapper>>();
            _dicProccessFunc.Add(SendType.GetAllFriendList, ProcessGetAllFriendList);
            _dicProccessFunc.Add(SendType.GetMyRankInfo, ProcessGetMyRank);
            _dicProccessFunc.Add(SendType.GetRankList, ProcessGetRankList);
            _dicProccessFunc.Add(SendType.GetFriendRecommendList, ProcessGetFriendRecommendList);
            _dicProccessFunc.Add(SendType.RequestFriend, ProcessRequestFriend);
            _dicProccessFunc.Add(SendType.GetFriendRequestList, ProcessGetFriendRequestList);
            _dicProccessFunc.Add(SendType.AcceptFriend, ProcessAcceptFriend);
            _dicProccessFunc.Add(SendType.DenyFriend, ProcessDenyFriend);
            _dicProccessFunc.Add(SendType.DeleteFriend, ProcessDeleteFriend);
            _dicProccessFunc.Add(SendType.GetUsersInfo, ProcessGetUsersInfo);
            _dicProccessFunc.Add(SendType.GetChatServerInfo, ProcessGetChatServerInfo);
            _dicProccessFunc.Add(SendType.RollbackWithdraw, ProcessRollbackWithdraw);
            _dicProccessFunc.Add(SendType.GetLastWeekRanker, ProcessGetLastWeekRanker);

            //길드
            _dicProccessFunc.Add(SendType.GuildInfo, ProcessGuildInfo);
            _dicProccessFunc.Add(SendType.GuildUserInfoList, ProcessGuildUserList);
            _dicProccessFunc.Add(SendType.GuildHistory, ProcessGuildHistoryList);
            _dicProccessFunc.Add(SendType.GuildRecommendList, ProcessGuildRecommendList);
            _dicProccessFunc.Add(SendType.GuildRankInfo, ProcessGuildRankInfo);
            _dicProccessFunc.Add(SendType.GuildLastWeekRanker, ProcessGuildLastWeekRanker);
            _dicProccessFunc.Add(SendType.GuildOpRankPoint, ProcessGetOpRankPoint);
            _dicProccessFunc.Add(SendType.MiscSkillCardRatingUserPointList, ProcessMiscSkillCardRatingUserPointList);
            _dicProccessFunc.Add(SendType.MiscSkillCardRatingAveragePoint, ProcessMiscSkillCardRatingAveragePoint);
            _dicProccessFunc.Add(SendType.MiscSkillCardRatingAndReward, ProcessMiscSkillCardRatingAndReward);
            _dicProccessFunc.Add(SendType.MiscSkillCardRatingUpdate, ProcessMiscSkillCardRatingUpdate);
        }

        /// <summary>
        /// isLock decides whether input is blocked while the request is pending. The reply always
        /// arrives asynchronously, never within this call.
        /// </summary>
        public void Process(PacketWrapper packetWrapper, bool isLock)
        {
            // An unregistered send type returns before any lock and any coroutine start, so the
            // caller's callback is never called.
            if (_dicProccessFunc.ContainsKey(packetWrapper._SendPacket._SendType) == false)
            {
                MLog.LogWarning("FakeServer:invalid send type: " + packetWrapper._SendPacket._SendType);
                return;
            }

			if(isLock)
			{
				GameGlobal.Instance().SetActiveUICameraInput(false);
				PopupManager.ShowWaitLockPacket();
			}

            // This class is not a MonoBehaviour, so it borrows GameGlobal's instance to run the
            // coroutine.
            GameGlobal.Instance().StartCoroutine(CoWaitAndProcess(packetWrapper));
        }

        /// <summary>
        /// yield return null defers the work by one frame. WaitForSeconds then adds one second of
        /// scaled game time to imitate network delay.
        /// </summary>
        private IEnumerator CoWaitAndProcess(PacketWrapper packetWrapper)
        {
            yield return null;
            yield return new WaitForSeconds(1.0f);
            // The handler must run before the callback, because the callback reads the
            // _ReceivePacket that the handler stores.
            _dicProccessFunc[packetWrapper._SendPacket._SendType].Invoke(packetWrapper);
            packetWrapper._ReceiveJsonCb(packetWrapper);
            
			// Input is re-enabled and the wait popup hidden whether or not isLock was set in
			// Process.
			GameGlobal.Instance().SetActiveUICameraInput(true);
			PopupManager.HideWaitLockPacket();
        }

        private void ProcessGetUsersInfo(PacketWrapper packetWrapper)
        {
        }

        /// <summary>
        /// Returns one user per phone-book key, followed by 144 generated users. Unity's integer
        /// Random.Range excludes its upper bound. So rank is -1 one time in five (draw 0 of 0–4)
        /// and otherwise 1–999. picture_reject_flag is true one time in three (draw 3 of 1–3).
        /// </summary>
        private void ProcessGetAllFriendList(PacketWrapper packetWrapper)
        {
            ReceiveGetAllFriendListPacket recvPacket = new ReceiveGetAllFriendListPacket();
            SendGetAllFriendListPacket sendPacket = packetWrapper._SendPacket as SendGetAllFriendListPacket;

            // strListPhoneBookUserKey must be a comma-separated list of integers. Empty entries
            // are skipped. long.Parse throws on any non-numeric entry, and that throw aborts the
            // coroutine with input still locked.
            string[] userKeyArr = sendPacket.strListPhoneBookUserKey.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < userKeyArr.Length; i++)
            {
                UserInfo u = new UserInfo();
                u.userkey = long.Parse(userKeyArr[i]);
                u.exp = UnityEngine.Random.Range(1, 100000);
                // rankpoint drops by 355,700,000 per index: i = 0 gives 10,000,000,000 and i = 1
                // gives 9,644,300,000.
                u.rankpoint = (10000000000L - i * 355700000L);
                u.rank = (UnityEngine.Random.Range(0, 5) == 0) ? -1 : UnityEngine.Random.Range(1, 1000);
                u.nickname = string.Format("Name_{0}", u.userkey.ToString());
                u.picture_reject_flag = (UnityEngine.Random.Range(1, 4) == 3) ? true : false;
                u.iteminfo_char_ID = UnityEngine.Random.Range(1, 10);
                u.grade = 1;
				u.charexp = 1;
                // logout_time is 1–99,999 seconds before now, and lastSendGPTime is a further
                // 1–9,999 seconds earlier.
                u.logout_time = TimeManager.GetCurrntUTCTime() - UnityEngine.Random.Range(1, 100000);
                u.lastSendGPTime = u.logout_time - UnityEngine.Random.Range(1, 10000);
                recvPacket.lstUserInfo.Add(u);
            }
            // 1440 / 10 is 144 entries, with userkeys 0, 10, …, 1430.
            int loopnum = 1440 / 10;
            for (int i = 0; i < loopnum; i++)
            {
                UserInfo u = new UserInfo();
                u.userkey = i * 10;
                u.exp = UnityEngine.Random.Range(1, 100000);
                u.rankpoint = (10000000000L - i * 355700000L);
                u.rank = (UnityEngine.Random.Range(0, 5) == 0) ? -1 : UnityEngine.Random.Range(1, 1000);
                u.nickname = string.Format("Name_{0}", u.userkey.ToString());
                u.picture_reject_flag = (UnityEngine.Random.Range(1, 4) == 3) ? true : false;
                u.iteminfo_char_ID = UnityEngine.Random.Range(1, 10);
                u.grade = 1;
                u.charexp = 1;
                u.logout_time = TimeManager.GetCurrntUTCTime() - UnityEngine.Random.Range(1, 100000);
                u.lastSendGPTime = u.logout_time - UnityEngine.Random.Range(1, 10000);
                recvPacket.lstUserInfo.Add(u);
            }
            packetWrapper._ReceivePacket = recvPacket;
        }

        /// <summary>
        /// Ignores the request and returns fixed ranks of -1 for both weeks.
        /// </summary>
        private void ProcessGetMyRank(PacketWrapper packetWrapper)
        {
            ReceiveGetMyRankInfoPacket recvPacket = new ReceiveGetMyRankInfoPacket();
            SendGetMyRankInfoPacket sendPacket = packetWrapper._SendPacket as SendGetMyRankInfoPacket;
            util.Unused(sendPacket);

            recvPacket.thisWeekTime = TimeManager.GetCurrntUTCTime() - 10000;
            // 604,800 seconds is seven days, so the next week starts one week after thisWeekTime.
            recvPacket.nextWeekTime = recvPacket.thisWeekTime + 604800L;
            recvPacket.lastWeekMyInfo.rank = -1;
            recvPacket.lastWeekMyInfo.rankpoint = 1111000000L;
            recvPacket.curWeekMyInfo.rank = -1;
            recvPacket.curWeekMyInfo.rankpoint = 2222000000L;

            packetWrapper._ReceivePacket = recvPacket;
        }

        /// <summary>
        /// Entry i gets rank minRank + i, so ranks run from minRank to maxRank without gaps.
        /// rankpoint rises by 35,570,000 per entry from 100,000,000,000. If maxRank is below
        /// minRank, loopnum is 0 or less and the list is empty.
        /// </summary>
        private void ProcessGetRankList(PacketWrapper packetWrapper)
        {
            ReceiveGetRankListPacket recvPacket = new ReceiveGetRankListPacket();
            SendGetRankListPacket sendPacket = packetWrapper._SendPacket as SendGetRankListPacket;

            // Both rank bounds are inclusive. Example: minRank 1
            // and maxRank 50 give 50 entries.
            int loopnum = sendPacket.maxRank - sendPacket.minRank + 1;
            for (int i = 0; i < loopnum; i++)
            {
                UserInfo u = new UserInfo();
                u.userkey = i*10;
                u.rankpoint = (100000000000L + i*35570000L);
                u.rank = sendPacket.minRank + i;
                u.nickname = string.Format("Name_{0}", u.userkey.ToString());
                u.picture_reject_flag = (UnityEngine.Random.Range(1, 4) == 3) ? true : false;
                u.iteminfo_char_ID = UnityEngine.Random.Range(1, 10);                
                u.grade = 0;
                u.charexp = 1;
                recvPacket.lstUserInfo.Add(u);
            }
            packetWrapper._ReceivePacket = recvPacket;
        }

        /// <summary>
        /// Ten fixed users with userkeys 0–90 in steps of 10, all unranked. rankpoint falls by
        /// 3,557 per entry from 1,000,000,000,000.
        /// </summary>
        private void ProcessGetFriendRecommendList(PacketWrapper packetWrapper)
        {
            ReceiveGetFriendRecommendListPacket recvPacket = new ReceiveGetFriendRecommendListPacket();
            SendGetFriendRecommendListPacket sendPacket = packetWrapper._SendPacket as SendGetFriendRecommendListPacket;
            util.Unused(sendPacket);

            int loopnum = 10;
            for (int i = 0; i < loopnum; i++)
            {
                UserInfo u = new UserInfo();
                u.userkey = i * 10;
                u.rankpoint = (1000000000000L - i * 3557L);
                u.rank = -1;
                u.nickname = string.Format("Name_{0}", u.userkey.ToString());
                u.picture_reject_flag = (UnityEngine.Random.Range(1, 4) == 3) ? true : false;
                u.iteminfo_char_ID = UnityEngine.Random.Range(1, 10);
                u.grade = 1;
				u.charexp = 1;
                u.logout_time = TimeManager.GetCurrntUTCTime() - UnityEngine.Random.Range(1, 100000);
                u.lastSendGPTime = u.logout_time - UnityEngine.Random.Range(1, 10000);
                recvPacket.lstUserInfo.Add(u);
            }
            packetWrapper._ReceivePacket = recvPacket;
        }

        /// <summary>
        /// Replies with a freshly constructed packet whose fields keep their defaults.
        /// </summary>
        private void ProcessRequestFriend(PacketWrapper packetWrapper)
        {
            ReceiveRequestFriendPacket recvPacket = new ReceiveRequestFriendPacket();
            SendRequestFriendPacket sendPacket = packetWrapper._SendPacket as SendRequestFriendPacket;
            util.Unused(sendPacket);

            packetWrapper._ReceivePacket = recvPacket;
        }

        /// <summary>
        /// Ten users with userkeys 0, 10,000, …, 90,000.
        /// </summary>
        private void ProcessGetFriendRequestList(PacketWrapper packetWrapper)
        {
            ReceiveGetFriendRequestListPacket recvPacket = new ReceiveGetFriendRequestListPacket();
            SendGetFriendRequestListPacket sendPacket = packetWrapper._SendPacket as SendGetFriendRequestListPacket;
            util.Unused(sendPacket);

            int loopnum = 10;
            for (int i = 0; i < loopnum; i++)
            {
                UserInfo u = new UserInfo();
                u.userkey = i * 10000;

				u.exp = UnityEngine.Random.Range(0, 48000);
				u.exp = 35555;
                u.rankpoint = (1000000000000L - i * 3557L);
                u.rank = -1;
                u.nickname = string.Format("Name_{0}", u.userkey.ToString());
                u.picture_reject_flag = (UnityEngine.Random.Range(1, 4) == 3) ? true : false;
                u.iteminfo_char_ID = UnityEngine.Random.Range(1, 10);
                u.grade = 1;
				u.charexp = 1;
				u.logout_time = TimeManager.GetCurrntUTCTime() - UnityEngine.Random.Range(1, 100000);
                u.lastSendGPTime = u.logout_time - UnityEngine.Random.Range(1, 10000);
                recvPacket.lstUserInfo.Add(u);
            }
            packetWrapper._ReceivePacket = recvPacket;
        }

        /// <summary>
        /// Echoes acceptUserKey back so the receiver can tell which request the reply is for. The
        /// Deny and Delete handlers below do the same with their own keys.
        /// </summary>
        private void ProcessAcceptFriend(PacketWrapper packetWrapper)
        {
            ReceiveAcceptFriendPacket recvPacket = new ReceiveAcceptFriendPacket();
            SendAcceptFriendPacket sendPacket = packetWrapper._SendPacket as SendAcceptFriendPacket;
            recvPacket.acceptUserKey = sendPacket.acceptUserKey;

            packetWrapper._ReceivePacket = recvPacket;

        }

        private void ProcessDenyFriend(PacketWrapper packetWrapper)
        {
            ReceiveDenyFriendPacket recvPacket = new ReceiveDenyFriendPacket();
            SendDenyFriendPacket sendPacket = packetWrapper._SendPacket as SendDenyFriendPacket;
            recvPacket.denyUserKey = sendPacket.denyUserKey;

            packetWrapper._ReceivePacket = recvPacket;
        }

        private void ProcessDeleteFriend(PacketWrapper packetWrapper)
        {
            ReceiveDeleteFriendPacket recvPacket = new ReceiveDeleteFriendPacket();
            SendDeleteFriendPacket sendPacket = packetWrapper._SendPacket as SendDeleteFriendPacket;
            recvPacket.deleteUserKey = sendPacket.deleteUserKey;

            packetWrapper._ReceivePacket = recvPacket;
        }

        private void ProcessGetChatServerInfo(PacketWrapper packetWrapper)
        {

        }

        /// <summary>
        /// Leaves _ReceivePacket as it was, but the coroutine still calls _ReceiveJsonCb
        /// afterwards.
        /// </summary>
        private void ProcessRollbackWithdraw(PacketWrapper packetWrapper)
        {
            MLog.LogError("WebFakeServer Can not handle - ProcessRollbackWithdraw");
        }

        /// <summary>
        /// Fills two lists of three entries each. A draw of 0 gives mcc 0; any other draw is used
        /// as a key into DataManager.instance._dicNationalFlag. That table must therefore hold
        /// every nonzero value the draw can return.
        /// </summary>
        private void ProcessGetLastWeekRanker(PacketWrapper packetWrapper)
        {
            ReceiveGetLastWeekRankerPacket recvPacket = new ReceiveGetLastWeekRankerPacket();

            for (int i = 0; i < 3; ++i)
            {
                //시즌 pvp
                UserInfo pInfo = new UserInfo();

                int mcc = util.GetRandomNum(0, 51);
                if ( mcc == 0 )
                {
                    pInfo.mcc = 0;
                }
                else
                {
                    pInfo.mcc = DataManager.instance._dicNationalFlag[mcc].mcc;
                }

                pInfo.nickname = "test" + i.ToString();
                pInfo.guildname = "gggg" + i.ToString();
                // i = 0, 1, 2 gives 300,000,000, 600,000,000 and 900,000,000.
                pInfo.rankpoint = 300000000L * (long)(i+1);
                recvPacket.lstLastWeekSeasonRanker.Add(pInfo);

                //총력전
                UserInfo uInfo = new UserInfo();

                mcc = util.GetRandomNum(0, 51);
                if (mcc == 0)
                {
                    uInfo.mcc = 0;
                }
                else
                {
                    uInfo.mcc = DataManager.instance._dicNationalFlag[mcc].mcc;
                }

                uInfo.nickname = "tttest" + i.ToString();
                uInfo.guildname = "gggggggg" + i.ToString();
                // The long cast keeps the product in 64-bit: 3,300,000,000, 6,600,000,000 and
                // 9,900,000,000.
                uInfo.rankpoint = 3300000000L * (long)(i+1);
                recvPacket.lstLastWeekAssetRanker.Add(uInfo);
            }

            packetWrapper._ReceivePacket = recvPacket;
        }

        private void ProcessGuildInfo(PacketWrapper packetWrapper)
        {


        }

        /// <summary>
        /// Ten members of guild 1 with account_seq 422–431, all with the master grade.
        /// </summary>
        private void ProcessGuildUserList(PacketWrapper packetWrapper)
        {
            PacketReceiveGuildUserInfoList recvPacket = new PacketReceiveGuildUserInfoList();

            for (int i = 0; i < 10; ++i)
            {
                GuildUserInfo userInfo = new GuildUserInfo();
                userInfo.guild_seq = 1;
                userInfo.account_seq = 422 + i;
                userInfo.nickname = "kkk";
                userInfo.grade = Define.GUILD_USER_GRADE.GUILD_USER_MASTER;
                userInfo.exp = 200;
                userInfo.login_time = 1000;
                userInfo.picture_url = string.Empty;
                userInfo.picture_reject_flag = false;
                userInfo.mcc = 1;

                recvPacket.lstItem.Add(userInfo);
            }

            recvPacket.result = 0;
            packetWrapper._ReceivePacket = recvPacket;
        }

        private void ProcessGuildHistoryList(PacketWrapper packetWrapper)
        {
           

        }

        /// <summary>
        /// 150 guilds with guild_seq 10–159 and account_seq 30–179. The member count is randomized
        /// against a fixed maximum of 30, and every guild has join_flag set to true.
        /// </summary>
        private void ProcessGuildRecommendList(PacketWrapper packetWrapper)
        {
            PacketReceiveGuildRecommendList recvPacket = new PacketReceiveGuildRecommendList();

            List<GuildInfo> guildInfo = new List<GuildInfo>();
            for (int i=0; i < 150; ++i)
            {
                GuildInfo info = new GuildInfo();
                info.guild_seq = i + 10;
                info.guildname = "g_name" + i.ToString();
                info.account_seq = i + 30;
                info.nickname = "name" + i.ToString();

                int mcc = util.GetRandomNum(0, 51);
                if (mcc == 0)
                {
                    info.mcc = 0;
                }
                else
                {
                    info.mcc = DataManager.instance._dicNationalFlag[mcc].mcc;
                }

                info.user_count_cur = util.GetRandomNum(1, 30);
                info.user_count_max = 30;
                info.notice = "공지" + i.ToString();
                info.about = "소개글" + i.ToString();

				info.join_flag = true;

                guildInfo.Add(info);
            }

            recvPacket.result = 0;
            recvPacket.lstItem = guildInfo;
            packetWrapper._ReceivePacket = recvPacket;
        }

        private void ProcessGuildRankInfo(PacketWrapper packetWrapper)
        {
            PacketReceiveGuildRankInfo recvPacket = new PacketReceiveGuildRankInfo();
            GuildRankInfo info = new GuildRankInfo();
            info._lstTopRank = new List<GuildInfo>();
            info._lstMyRankAround = new List<GuildInfo>();       

            List<GuildInfo> lstTopRank = new List<GuildInfo>();

            // Guild i gets rank i + 1. week_rankpoint is (80 - i) × 13,100,000,000, computed as a
            // long: i = 0 gives 1,048,000,000,000, and i = 80 gives 0.
            for (int i = 0; i < 1220; ++i) 
            {
                GuildInfo gInfo = new GuildInfo();
                gInfo.guild_seq = i + 10;
                gInfo.guildname = "g_name" + i.ToString();          
                gInfo.nickname = "name" + i.ToString();
                gInfo.rank = i + 1;
                gInfo.week_rankpoint = (80 - i) * 13100000000L;
                int mcc = util.GetRandomNum(0, 51);
                if (mcc == 0)
                {
                    gInfo.mcc = 0;
                }
                else
                {
                    gInfo.mcc = DataManager.instance._dicNationalFlag[mcc].mcc;
                }
                lstTopRank.Add(gInfo);
            }
            info._lstTopRank = lstTopRank;
           
            List<GuildInfo> lstRankAround = new List<GuildInfo>();

            // Twenty guilds ranked 300–319, with week_rankpoint starting at 40 × 13,100,000,000
            // and falling by one step per guild.
            for (int i = 0; i < 20; ++i)
            {
                GuildInfo gInfo = new GuildInfo();
                gInfo.guild_seq = i + 10;
                gInfo.guildname = "ggg_name" + i.ToString();              
                gInfo.nickname = "name_fda" + i.ToString();
                gInfo.rank = i + 300;
                gInfo.week_rankpoint = (40 - i) * 13100000000L;
                gInfo.user_count_cur = 12;
                gInfo.user_count_max = 30;
                gInfo.about = "kkkkkkkkkk";
                int mcc = util.GetRandomNum(0, 51);
                if (mcc == 0)
                {
                    gInfo.mcc = 0;
                }
                else
                {
                    gInfo.mcc = DataManager.instance._dicNationalFlag[mcc].mcc;
                }
                lstRankAround.Add(gInfo);
            }
            info._lstMyRankAround = lstRankAround;
            // Entry 10, which has rank 310, gets the player's own guild_seq from GameGlobal. The
            // around list therefore contains the player's guild.
            info._lstMyRankAround[10].guild_seq = GameGlobal.Instance().OwnerGuildSeq;
            recvPacket.result = 0;
            recvPacket.info = info;
            
            packetWrapper._ReceivePacket = recvPacket;
        }
        private void ProcessGuildLastWeekRanker(PacketWrapper packetWrapper)
        {
            PacketReceiveGuildLastWeekRanker recvPacket = new PacketReceiveGuildLastWeekRanker();

            // Storing the packet before filling it is enough, because the callback runs only after
            // this handler returns.
            packetWrapper._ReceivePacket = recvPacket;

            for (int i = 0; i < 3; ++i )
            {
                GuildInfo info = new GuildInfo();

                int mcc = util.GetRandomNum(0, 51);
                if (mcc == 0)
                {
                    info.mcc = 0;
                }
                else
                {
                    info.mcc = DataManager.instance._dicNationalFlag[mcc].mcc;
                }

                info.nickname = "test" + i.ToString();
                info.guildname = "gggg" + i.ToString();
                info.week_rankpoint = 300000000L * (long)(i + 1);
                recvPacket.lstGuildInfo.Add(info);
            }
        }

        private void ProcessGetOpRankPoint(PacketWrapper packetWrapper)
        {
            PacketReceiveGuildCoopInfo recvPacket = new PacketReceiveGuildCoopInfo();
            packetWrapper._ReceivePacket = recvPacket;

        }

        private void ProcessMiscSkillCardRatingUserPointList(PacketWrapper packetWrapper)
        {
            PacketReceiveMiscSkillCardRatingUserPointList recvPacket = new PacketReceiveMiscSkillCardRatingUserPointList();
            for (int i = 0; i < 20; ++i)
            {
                SkillCardRatingItem item = new SkillCardRatingItem();
                // typeSeason is two random numbers joined by a colon, for example "12:2".
                item.typeSeason = util.GetRandomNum(0, 45) + ":" + util.GetRandomNum(1, 3);
                item.rating = util.GetRandomNum(1, 5);
                recvPacket.lstItem.Add(item);
            }
            recvPacket.result = 0;

            packetWrapper._ReceivePacket = recvPacket;
           
        }

        private void ProcessMiscSkillCardRatingAveragePoint(PacketWrapper packetWrapper)
        {
            PacketReceiveMiscSkillCardRatingAveragePoint recvPacket = new PacketReceiveMiscSkillCardRatingAveragePoint();
            // Unity's float Random.Range includes both ends, so the average is between 1.0 and
            // 5.0.
            recvPacket.item.rating = UnityEngine.Random.Range(1.0f, 5.0f);
            recvPacket.result = 0;
            packetWrapper._ReceivePacket = recvPacket;
        }

        private void ProcessMiscSkillCardRatingAndReward(PacketWrapper packetWrapper)
        {
            PacketReceiveMiscSkillCardRatingAndReward recvPacket = new PacketReceiveMiscSkillCardRatingAndReward();
            // A fixed rating is used instead of a random one. ProcessMiscSkillCardRatingUpdate
            // below returns the same value.
            recvPacket.item.rating = 4.8f;
            recvPacket.result = 0;
            packetWrapper._ReceivePacket = recvPacket;

        }

        private void ProcessMiscSkillCardRatingUpdate(PacketWrapper packetWrapper)
        {
            PacketReceiveMiscSkillCardRatingUpdate recvPacket = new PacketReceiveMiscSkillCardRatingUpdate();
            recvPacket.item.rating = 4.8f;
            recvPacket.result = 0;
            packetWrapper._ReceivePacket = recvPacket;
        }
    }
}
