/*
 * Holds the chat packet set's version constant and the type numbers its packets store in type,
 * numbered one after another from 30000 for pong up to 30012.
 */
using UnityEngine;

public class Packet_CH
{
    public Packet_CH() { }

    public const int PACKET_VERSION_CH = 11;

    /// <summary>
    /// Every value is given explicitly, so adding a member does not shift the numbers of the
    /// others.
    /// </summary>
    public enum PACKET_CH : int
    {
        CH_PONG                    = 30000,
        CH_LOGIN                   = 30001,
        CH_JOIN_ROOM               = 30002,
        CH_LEAVE_ROOM              = 30003,
        CH_CHAT                    = 30004,
        CH_USER_MEGAPHONE          = 30005,
        CH_GUILD_LOGIN             = 30006,
        CH_GUILD_JOIN_ROOM         = 30007,
        CH_GUILD_LEAVE_ROOM        = 30008,
        CH_GUILD_CHAT              = 30009,
        CH_GUILD_CHAT_AUG          = 30010,
        CH_CHAT_AUG                = 30011,
        CH_USER_INFO_CHANGED       = 30012,
    };
}
