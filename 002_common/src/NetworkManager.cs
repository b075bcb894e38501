/*
 * Keeps four client sockets (game, chat, guild chat and observer), binds each in Awake to its own
 * NetworkProcess receive, connect and disconnect callbacks, pumps all of them once per frame, and
 * sends outgoing packets through them. Game packets whose type falls in the lock range are queued
 * instead of sent at once. A coroutine sends them one at a time. After each send it waits until
 * _curLockPacket is set back to CG_PACKET_LOCK_TYPE_BEGIN. Disconnect and a lost connection both
 * clear the queue and do that reset.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using GodLib;

public class NetworkManager : MonoBehaviour
{
    private static NetworkManager _instance;
    /// <summary>
    /// Lazily returns the scene's NetworkManager, or creates a "NetworkManagerContainer" GameObject
    /// holding a new one when none exists.
    /// </summary>
    public static NetworkManager Instance
    {
        get
        {
            // Unity's overloaded bool test on Object treats a destroyed component as missing too,
            // so a destroyed instance is replaced rather than returned.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
                if (!_instance)
                {
                    var container = new GameObject();
                    container.name = "NetworkManagerContainer";
                    _instance = container.AddComponent(typeof(NetworkManager)) as NetworkManager;
                }
            }
            return _instance;
        }
    }

    private ClientScoket _clientSocket;
    private ClientScoket _clientSocketChat;
    private ClientScoket _clientSocketGuildChat;
    private ClientScoket _clientSocketObserver;
    public string _host = "10.1.1.26";
    public int _port = 20801;

    private StringBuilder _sbLog = new StringBuilder();
    private HashSet<Type> _hsIgnoreWriteLogPacket = new HashSet<Type>();
    private HashSet<Type> _hsIgnoreWriteLogArg = new HashSet<Type>();

    private void Awake()
    {
        _sbLog = new StringBuilder();

        // All four sockets follow the same steps: construct, Close(true), then bind the parser,
        // disconnect and connect delegates from the matching NetworkProcess handler set.
        _clientSocket = new ClientScoket();
        _clientSocket.Close(true);
        _clientSocket.SetDelegatePacketParser(NetworkProcess.Instance().Receiver);
        _clientSocket.SetDelegateDisconnect(NetworkProcess.Instance().CallBackSocketDisconnect);
        _clientSocket.SetDelegateConnect(NetworkProcess.Instance().CallBackSocketConnect);

        _clientSocketChat = new ClientScoket();
        _clientSocketChat.Close(true);
        _clientSocketChat.SetDelegatePacketParser(NetworkProcess.Instance().Receiver_Chat);
        _clientSocketChat.SetDelegateDisconnect(NetworkProcess.Instance().CallBackSocketDisconnect_Chat);
        _clientSocketChat.SetDelegateConnect(NetworkProcess.Instance().CallBackSocketConnect_Chat);

        _clientSocketGuildChat = new ClientScoket();
        _clientSocketGuildChat.Close(true);
        _clientSocketGuildChat.SetDelegatePacketParser(NetworkProcess.Instance().Receiver_GuildChat);
        _clientSocketGuildChat.SetDelegateDisconnect(NetworkProcess.Instance().CallBackSocketDisconnect_GuildChat);
        _clientSocketGuildChat.SetDelegateConnect(NetworkProcess.Instance().CallBackSocketConnect_GuildChat);

        _clientSocketObserver = new ClientScoket();
        _clientSocketObserver.Close(true);
        _clientSocketObserver.SetDelegatePacketParser(NetworkProcess.Instance().Receiver_Observer);
        _clientSocketObserver.SetDelegateDisconnect(NetworkProcess.Instance().CallBackSocketDisconnect_Observer);
        _clientSocketObserver.SetDelegateConnect(NetworkProcess.Instance().CallBackSocketConnect_Observer);
    }

    private void Start()
    {
        // Keeps this object and its open sockets alive across scene loads.
        DontDestroyOnLoad(this);
    }

    void OnApplicationQuit()
    {
        _instance = null;
    }

    public void ConnectGameServer()
    {
        // Overwrites the inspector defaults of _host and _port with GameGlobal's values on every
        // call before connecting.
        _host = GameGlobal.Instance()._ip;
        _port = GameGlobal.Instance()._port;
        Connect();
    }

    /// <summary>
    /// Lock-range game packets waiting their turn; _curLockPacket holds the type of the one in
    /// flight, and CG_PACKET_LOCK_TYPE_BEGIN means none is.
    /// </summary>
    private Queue<PACKET_BASE> _queCGLockPacket = new Queue<PACKET_BASE>();
    public Packet_CG.PACKET_CG _curLockPacket = Packet_CG.PACKET_CG.CG_PACKET_LOCK_TYPE_BEGIN;

    bool Connect()
    {
        if (_clientSocket == null)
            return false;

        // An encoded error packet with ERROR_SERVER_DISCONNECT is handed to the socket with the
        // address. The observer uses P_OC_ERROR and both chat sockets use P_HC_ERROR in the same
        // way.
        P_GC_ERROR error = new P_GC_ERROR();
        error.errorCode = (int)PACKET_ERROR_CODE.ERROR_SERVER_DISCONNECT;
        return _clientSocket.Connect(_host, _port, error.Encoding());
    }

    public bool Connect_Observer(string addr, int port)
    {
        if (_clientSocketObserver == null)
        {
            MLog.LogError("Connect_Observer. clientSocketObserver is NULL");
            return false;
        }

        // Only the observer drops its current connection before reconnecting; the chat connects do
        // not.
        Disconnect_Observer();

        MLog.Log("Connect_Observer... @ " + addr + ":" + port);

        P_OC_ERROR error = new P_OC_ERROR();
        error.errorCode = (int)PACKET_ERROR_CODE.ERROR_SERVER_DISCONNECT;
        return _clientSocketObserver.Connect(addr, port, error.Encoding());
    }

    public bool Connect_Chat(string addr, int port)
    {
        if (_clientSocketChat == null)
        {
            MLog.LogError("Connect_Chat. clientSocketChat is NULL");
            return false;
        }

        MLog.Log("Connect_Chat... @ " + addr + ":" + port);

        P_HC_ERROR error = new P_HC_ERROR();
        error.errorCode = (int)PACKET_ERROR_CODE.ERROR_SERVER_DISCONNECT;
        return _clientSocketChat.Connect(addr, port, error.Encoding());
    }

    public bool Connect_GuildChat(string addr, int port)
    {
        if (_clientSocketGuildChat == null)
        {
            MLog.LogError("Connect_GuildChat. clientSocketChat is NULL");
            return false;
        }

        MLog.Log("Connect_GuildChat... @ " + addr + ":" + port);

        P_HC_ERROR error = new P_HC_ERROR();
        error.errorCode = (int)PACKET_ERROR_CODE.ERROR_SERVER_DISCONNECT;
        return _clientSocketGuildChat.Connect(addr, port, error.Encoding());
    }

    public void Disconnect_All()
    {
        Disconnect();
        Disconnect_Chat();
        Disconnect_GuildChat();
        Disconnect_Observer();
    }

    public bool Disconnect()
    {
        // The tracker event fires even when there is no game socket.
        DradevoTracker.TrackerEventGamePlayEnd();

        if (_clientSocket == null)
            return false;

        _clientSocket.Disconnect();

        // Emptying the queue and resetting the lock lets a waiting CoPostSendLockPacket leave its
        // wait loop, find Count == 0 and stop.
        _queCGLockPacket.Clear();
        _curLockPacket = Packet_CG.PACKET_CG.CG_PACKET_LOCK_TYPE_BEGIN;
        return true;
    }

    public bool Disconnect_Observer()
    {
        if (_clientSocketObserver == null)
            return false;

        _clientSocketObserver.Disconnect();
        return true;
    }

    public bool Disconnect_Chat()
    {
        if (_clientSocketChat == null)
            return false;

        _clientSocketChat.Disconnect();
        return true;
    }

    public bool Disconnect_GuildChat()
    {
        if (_clientSocketGuildChat == null)
            return false;

        _clientSocketGuildChat.Disconnect();
        return true;
    }

    public bool IsServerConnected()
    {
        if (_clientSocket == null)
            return false;

        return _clientSocket.IsConnected();
    }

    public bool IsObserverServerConnected()
    {
        if (_clientSocketObserver == null)
            return false;

        return _clientSocketObserver.IsConnected();
    }

    public bool IsChatServerConnected()
    {
        if (_clientSocketChat == null)
            return false;

        return _clientSocketChat.IsConnected();
    }

    public bool IsGuildChatServerConnected()
    {
        if (_clientSocketGuildChat == null)
            return false;

        return _clientSocketGuildChat.IsConnected();
    }

    void Update()
    {
        // Each socket gets one Update per frame, in the order game, observer, chat, guild chat.
        if (_clientSocket != null)
            _clientSocket.Update();

        if (_clientSocketObserver != null)
            _clientSocketObserver.Update();

        if (_clientSocketChat != null)
            _clientSocketChat.Update();

        if (_clientSocketGuildChat != null)
            _clientSocketGuildChat.Update();
    }

    /// <summary>
    /// Builds a line such as "[PacketSend::P_CG_LOGIN] " in the shared _sbLog. It then resets
    /// Length to 0 so the next call starts empty. A null packet throws at GetType.
    /// </summary>
    public void WriteLog(object packet, bool isSend)
    {
        Type type = packet.GetType();
        
        if (isSend)
            _sbLog.Append("[PacketSend::");
        else
            _sbLog.Append("[PacketReceive::");

        _sbLog.Append(string.Format("{0}] ", type));

        MLog.Log(_sbLog.ToString());

        _sbLog.Length = 0;
    }

    /// <summary>
    /// Both bounds are inclusive: 10079 to 10191. For example CG_BUY_ITEM (10085) is locked, while
    /// CG_LOGIN (10002) and CG_THROW_DICE (10195) go straight out.
    /// </summary>
    bool IsLockedCGPacket(int packetType)
    {
        int _start = (int)Packet_CG.PACKET_CG.CG_PACKET_LOCK_TYPE_BEGIN;
        int _end = (int)Packet_CG.PACKET_CG.CG_PACKET_LOCK_TYPE_END;

        if (_start <= packetType && packetType <= _end)
            return true;

        return false;
    }

    IEnumerator CoPostSendLockPacket()
    {
        while (_queCGLockPacket.Count > 0)
        {
            // Connection is rechecked before every packet. On loss, the pending queue is dropped
            // and the lock reset instead of sending into a dead socket.
            if (_clientSocket == null ||
                _clientSocket.IsConnected() == false)
            {
                _queCGLockPacket.Clear();
                _curLockPacket = Packet_CG.PACKET_CG.CG_PACKET_LOCK_TYPE_BEGIN;
                yield break;
            }

            // Yields one frame at a time while a lock packet is outstanding. Every lock-range type
            // is greater than BEGIN, so any in-flight value keeps it waiting.
            while (_curLockPacket > Packet_CG.PACKET_CG.CG_PACKET_LOCK_TYPE_BEGIN)
                yield return null;

            // The queue can empty during the wait, since Disconnect clears it.
            if (_queCGLockPacket.Count == 0)
            {
                _curLockPacket = Packet_CG.PACKET_CG.CG_PACKET_LOCK_TYPE_BEGIN;
                yield break;
            }

            PACKET_BASE packet = _queCGLockPacket.Dequeue();

            WriteLog(packet, true);

            // Every dequeued packet except CG_MINIGAME_REWARD shows the wait popup before it is
            // sent.
            if (packet.type != (int)Packet_CG.PACKET_CG.CG_MINIGAME_REWARD)
                PopupManager.ShowWaitLockPacket();

            // The lock is set before Send, so the next loop pass blocks until the reset described
            // above.
            _curLockPacket = (Packet_CG.PACKET_CG)packet.type;
            _clientSocket.Send(packet.Encoding());
        }
    }

    public void Post_Send(PACKET_BASE packet)
    {
        if (_clientSocket == null)
        {
            MLog.LogError("_clientSocket == null");
            return;
        }

        if (IsLockedCGPacket(packet.type))
        {
            // Lock해야할 패킷이면 다 쌓아두고 순서대로 보낸다. (CO 두개 보낼때)
            _queCGLockPacket.Enqueue(packet);

            // Restarting by name begins the loop fresh with the whole queue. If a lock packet is
            // still in flight, _curLockPacket stays set, so the new run waits too and order is
            // kept.
            StopCoroutine("CoPostSendLockPacket");
            StartCoroutine("CoPostSendLockPacket");

            return;
        }

        WriteLog(packet, true);
        _clientSocket.Send(packet.Encoding());
    }

    /// <summary>
    /// Observer, chat and guild chat sends have no locking: each packet is logged and sent
    /// immediately.
    /// </summary>
    public void Post_Observer_Send(PACKET_BASE packet)
    {
        if (_clientSocketObserver == null)
        {
            MLog.LogError("_clientSocketObserver == null");
            return;
        }

        WriteLog(packet, true);
        _clientSocketObserver.Send(packet.Encoding());
    }

    public void Post_Chat_Send(PACKET_BASE packet)
    {
        if (_clientSocketChat == null)
        {
            MLog.LogError("_clientSocketChat == null");
            return;
        }

        WriteLog(packet, true);
        _clientSocketChat.Send(packet.Encoding());
    }

    public void Post_GuildChat_Send(PACKET_BASE packet)
    {
        if (_clientSocketGuildChat == null)
        {
            MLog.LogError("_clientSocketGuildChat == null");
            return;
        }

        WriteLog(packet, true);
        _clientSocketGuildChat.Send(packet.Encoding());
    }
}
