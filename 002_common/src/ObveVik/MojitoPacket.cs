/*
 * Defines the packet classes that the client sends to and receives from its game servers, and the
 * chat-server lookup request and response built on them. Each server-specific send base class sets
 * its own _ServerType in its constructor. A concrete request then sets _SendType, and its base
 * constructor has already run. Receive classes take their data either from a SimpleJSON node
 * through JsonToPacket or from raw text through Newtonsoft deserialization. Overrides call the
 * base first, so result and isNoShowErrorLog are always filled before packet-specific fields.
 */
using System;
using System.Collections.Generic;

using Newtonsoft;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;

using SimpleJSON;

using LitJson;

using ICSharpCode.SharpZipLib.Zip;

using GodLib;


using common;
using static common.msg.sg2c;

//단말 -----(http get,plain)-----> 게이트웨이 -----(plain_newtonsoft)-----> 서비스서버
namespace ObveVik
{
    namespace Packet
    {
        //=============================================================================
        public abstract class BaseSendPacket
        {
            /// <summary>
            /// Stays None on a packet built from no server-specific base. Each Base*SendPacket
            /// constructor replaces it with its own server.
            /// </summary>
            public ServerType _ServerType = ServerType.None;

            /// <summary>
            /// Set by each concrete request's constructor. ObveVikFakeServer looks up its handler
            /// by this value, and a value it has no handler for gets only a warning.
            /// </summary>
            public SendType _SendType = SendType.None;

            // json 전송후 서버로부터 받은 결과가 error면, 로그서버로 이 주소로 로그전송.
            public string _ForceUrl = null;

            /// <summary>
            /// When set, the request is meant to go to ObveVikFakeServer rather than the network.
            /// </summary>
            public bool _UseFakeServer = false;

            // dev 서버는 그냥 창 하나 띄워서 에러 메시지만 전달했지만 이번에 바뀐 빌링의 에러 메시지 구조가 기존과 다르게 구성되어 있어서
            // 바로 특정 에러 코드 처리를 할 수 없음. 그래서 dev 서버를 특정 패킷 한해 예외 처리
            public bool _DevServerRestricted = false;
        }

        public class BaseLoginSendPacket : BaseSendPacket
        {
            public BaseLoginSendPacket()
            {
                _ServerType = ServerType.LoginServer;
            }
        }

        public class BaseFriendSendPacket : BaseSendPacket
        {
            public BaseFriendSendPacket()
            {
                _ServerType = ServerType.FriendServer;
            }
        }

        public class BaseGuildSendPacket : BaseSendPacket
        {
            public BaseGuildSendPacket()
            {
                _ServerType = ServerType.GuildServer;
            }
        }

        public class BaseBillingSendPacket : BaseSendPacket
        {
            public BaseBillingSendPacket()
            {
                _ServerType = ServerType.BillingServer;
                // This is the only base constructor that sets _DevServerRestricted, so every
                // billing request gets the dev-server exception by default.
                _DevServerRestricted = true;
            }
        }

        public class BasePromotionSendPacket : BaseSendPacket
        {
            public BasePromotionSendPacket()
            {
                _ServerType = ServerType.PromotionServer;
            }
        }

        public class BaseAtomSendPacket : BaseSendPacket
        {
            /// <summary>
            /// gcode, mcc and lan go with every Atom request. They stay 0, 0 and null unless the
            /// caller assigns them.
            /// </summary>
            public int gcode;
            public int mcc;
            public string lan;

            public BaseAtomSendPacket()
            {
                _ServerType = ServerType.AtomServer;
            }
        }

        public class BaseMiscSendPacket : BaseSendPacket
        {
            public BaseMiscSendPacket()
            {
                _ServerType = ServerType.MiscServer;
            }
        }

        public class BaseMissionSendPacket : BaseSendPacket
        {
            public BaseMissionSendPacket()
            {
                _ServerType = ServerType.MissionServer;
            }
        }

        public class BaseMiddleWareSendPacket : BaseSendPacket
        {
            public BaseMiddleWareSendPacket()
            {
                _ServerType = ServerType.MiddleWareServer;
            }
        }

        public class BaseSiegeSendPacket : BaseSendPacket
        {
            public BaseSiegeSendPacket()
            {
                _ServerType = ServerType.SiegeServer;
            }
        }

        //=============================================================================
        public abstract class BaseReceivePacket
        {
            public int result;
            public bool isNoShowErrorLog = false; 

            /// <summary>
            /// Overrides call this first and then read their own keys from the same root, as
            /// ReceiveGetChatServerInfo does.
            /// </summary>
            public virtual void JsonToPacket(JSONNode root)
            {
                result = root["result"].AsInt;
                isNoShowErrorLog = root["isNoShowErrorLog"].AsBool;
            }

            /// <summary>
            /// A no-op by default. Only subclasses that take a non-JSON-node body override it.
            /// </summary>
            public virtual void RawTextToPacket(string text) { }

            /// <summary>
            /// Deserializes the whole body into T with Newtonsoft and keeps only the numeric result
            /// on this packet. Callers read typed fields from the returned object. isNoShowErrorLog
            /// is forced to true on this path, whatever the body says.
            /// </summary>
            public virtual T RawTextToPacket<T>(string text) where T : common.msg.sg2c.rep_base
            {
                isNoShowErrorLog = true;
                T rcv = JsonConvert.DeserializeObject<T>(text);
                result = (int)(rcv.result);

                return rcv;
            }
        }

        public class BaseLoginReceivePacket : BaseReceivePacket
        {
            public BaseLoginReceivePacket() : base() { }
        }

        public class BaseFriendReceivePacket : BaseReceivePacket
        {
            public BaseFriendReceivePacket() : base() { }

            /// <summary>
            /// Appends to the caller's list without clearing it, so calling twice on the same list
            /// doubles its entries. The array key is fixed as "lstUserInfo".
            /// </summary>
            protected void ParseUserInfoList(List<UserInfo> lstUserInfo, JSONNode root)
            {
                JSONArray arr = root["lstUserInfo"].AsArray;
				var iter = arr.GetEnumerator ();
				while(iter.MoveNext()) {
					JSONNode node = iter.Current as JSONNode;
					UserInfo ui = new UserInfo();
					ui.ParseJson(node);
					lstUserInfo.Add(ui);
				}
            }
        }

        public class BaseGuildReceivePacket : BaseReceivePacket
        {
            public BaseGuildReceivePacket() : base() { }

            /// <summary>
            /// Works like ParseUserInfoList, but the caller names the array key, so one response
            /// can hold several guild lists under different keys.
            /// </summary>
            protected void ParseGuildInfoList(List<GuildInfo> lstGuildInfo, JSONNode root, string arrName)
            {
                JSONArray arr = root[arrName].AsArray;
                var iter = arr.GetEnumerator();
                while (iter.MoveNext())
                {
                    JSONNode node = iter.Current as JSONNode;
                    GuildInfo gi = new GuildInfo();
                    gi.ParseJson(node);
                    lstGuildInfo.Add(gi);
                }
            }
        }

        public class BaseBillingReceivePacket : BaseReceivePacket
        {
            public BaseBillingReceivePacket() : base() { }
        }

        public class BasePromotionReceivePacket : BaseReceivePacket
        {
            public BasePromotionReceivePacket() : base() { }
        }

        public class BaseAtomReceivePacket : BaseReceivePacket
        {
            public BaseAtomReceivePacket() : base() { }
        }

        public class BaseMiscReceivePacket : BaseReceivePacket
        {
            public BaseMiscReceivePacket() : base() { }
        }

        public class BaseMissionReceivePacket : BaseReceivePacket
        {
            public BaseMissionReceivePacket() : base() { }
        }

        public class BaseMiddleWareReceivePacket : BaseReceivePacket
        {
            public BaseMiddleWareReceivePacket() : base() { }
        }

        public class BaseSiegeReceivePacket : BaseReceivePacket
        {
            public BaseSiegeReceivePacket() : base() { }
        }
        //===================================LoginVal===========================================
        public class SendGetChatServerInfo : BaseLoginSendPacket
        {
            /// <summary>
            /// Stays 0 unless the caller assigns it before sending.
            /// </summary>
            public long senderUserKey = 0;

            /// <summary>
            /// The base constructor has already set LoginServer by the time this sets the send
            /// type, so the chat-server lookup goes through the login server.
            /// </summary>
            public SendGetChatServerInfo() : base() { this._SendType = SendType.GetChatServerInfo; }
        }

        //===================================LoginVal===========================================
        public class ChatServerInfo
        {
            public int serverID = 0;
            public string authData;
            public string address;
            public int port = 0;

            public List<RoomInfo> _lstRoomInfo = new List<RoomInfo>();

            public ChatServerInfo()
            {
            }

            /// <summary>
            /// Clears the room list before refilling it, so parsing the same instance again
            /// replaces its rooms instead of adding to them.
            /// </summary>
            public void ParseJson(JSONNode node)
            {
                this.serverID = node["serverID"].AsInt;
                this.authData = node["authData"].Value;
                this.address = node["address"].Value;
                this.port = node["port"].AsInt;
                 
                this._lstRoomInfo.Clear ();
                JSONArray arr = node["lstChannelInfo"].AsArray;
                // When AsArray yields null, no rooms are added and the list stays empty after the
                // Clear.
                if (arr != null)
                {
                    for (int i = 0; i < arr.Count; i++)
                    {
                        RoomInfo roomInfo = new RoomInfo ();
                        roomInfo.startRoomID = arr [i] ["startRoomID"].AsInt;
                        roomInfo.endRoomID = arr [i] ["endRoomID"].AsInt;
                        roomInfo.langType = arr [i] ["langType"].Value;

                        this._lstRoomInfo.Add(roomInfo);
                    }
                }
            }

            /// <summary>
            /// Returns the first room whose langType matches exactly, using ordinal, case-sensitive
            /// string Equals. If nothing matches, List.Find returns null.
            /// </summary>
            public RoomInfo GetRoomInfo(string langType)
            {
                return _lstRoomInfo.Find(x => x.langType.Equals(langType));
            }
 
            /// <summary>
            /// Uses the same match as GetRoomInfo, so a true result means GetRoomInfo returns
            /// non-null for that langType.
            /// </summary>
            public bool HasLangType(string langType)
            {
                return _lstRoomInfo.FindIndex(x => x.langType.Equals(langType)) != -1;
            }

            /// <summary>
            /// Looks only at endRoomID and returns -1 for an empty list. Example: rooms 1–10 and
            /// 11–25 give 25.
            /// </summary>
            public int GetMaxRoomID()
            {
                int maxRoomID = -1;
                for(int i = 0; i < _lstRoomInfo.Count; ++i)
                {
                    if (_lstRoomInfo[i].endRoomID > maxRoomID)
                    {
                        maxRoomID = _lstRoomInfo[i].endRoomID;
                    }
                }
                return maxRoomID;
            }
            
            /// <summary>
            /// One entry from lstChannelInfo, giving the room-ID range that serves one language.
            /// </summary>
            public class RoomInfo
            {
                public int startRoomID = 0;
                public int endRoomID = 0;
                public string langType;
            }
        }      
        public class ReceiveGetChatServerInfo : BaseLoginReceivePacket
        {
            public List<ChatServerInfo> lstChatServerInfo = new List<ChatServerInfo>();

            public ReceiveGetChatServerInfo() : base() { }

            /// <summary>
            /// Appends one ChatServerInfo per element of lstChatServerInfo. The list is not cleared
            /// first, so reusing the same packet keeps the earlier entries.
            /// </summary>
            public override void JsonToPacket(JSONNode root)
            {
                base.JsonToPacket(root);

                JSONArray arr = root["lstChatServerInfo"].AsArray;
                var iter = arr.GetEnumerator();
                while (iter.MoveNext())
                {
                    JSONNode node = iter.Current as JSONNode;
                    ChatServerInfo csi = new ChatServerInfo();
                    csi.ParseJson(node);
                    lstChatServerInfo.Add(csi);
                }
            }
        }

        public class SendGetGuildChatServerInfo : BaseLoginSendPacket
        {
            public long senderUserKey = 0;

            /// <summary>
            /// Also a login-server request. It carries the same single field as
            /// SendGetChatServerInfo and differs only in send type.
            /// </summary>
            public SendGetGuildChatServerInfo() : base() { this._SendType = SendType.GetGuildChatServerInfo; }
        }
    }
}
