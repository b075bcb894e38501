using UnityEngine;
using GodLib;

public class Packet
{
    /// <summary>
    /// Each direction or route owns one block of ten thousand; CG values start at 10000, GC at
    /// 20000, and so on.
    /// </summary>
    public enum PACKET_TYPE
    {
        CG_PACKET_TYPE = 10000,
        GC_PACKET_TYPE = 20000,
        CH_PACKET_TYPE = 30000,
        HC_PACKET_TYPE = 40000,//Chat - Client
        GG_PACKET_TYPE = 50000,//Game - Game
        GM_PACKET_TYPE = 60000,//Game - DB Manager
        MG_PACKET_TYPE = 70000,//DB Manager - Game
        UU_PACKET_TYPE = 80000,//User-User Packet
        CO_PACKET_TYPE = 90000,//Client-Observer
        OC_PACKET_TYPE = 100000,//Observer-Client
    }

    public Packet()
    {
    }
}
