/// <summary>
/// Packet codes as plain ints under the names that direction_tutorial and a few P_CG_* classes
/// use; each is the Packet_GC.PACKET_GC or Packet_CG.PACKET_CG code of the same message.
/// </summary>
public static class PROTOCOL
{
	public const int GC_ADD_BUFF_TO_CHAR		= (int)Packet_GC.PACKET_GC.GC_ADD_BUFF_TO_CHAR;
	public const int GC_BANKRUPT				= (int)Packet_GC.PACKET_GC.GC_BANKRUPT;
	public const int GC_BETTING					= (int)Packet_GC.PACKET_GC.GC_BETTING;
	public const int GC_BUYOUT					= (int)Packet_GC.PACKET_GC.GC_BUYOUT;
	public const int GC_CHANGE_BLOCK_OWNER		= (int)Packet_GC.PACKET_GC.GC_CHANGE_BLOCK_OWNER;
	public const int GC_CHANGE_BUYOUT_COUNT		= (int)Packet_GC.PACKET_GC.GC_CHANGE_BUYOUT_COUNT;
	public const int GC_MOVE_MONEY				= (int)Packet_GC.PACKET_GC.GC_MOVE_MONEY;
	public const int GC_MOVE_TO_BLOCK			= (int)Packet_GC.PACKET_GC.GC_MOVE_TO_BLOCK;
	public const int GC_ON_CROSS_BLOCK			= (int)Packet_GC.PACKET_GC.GC_ON_CROSS_BLOCK;
	public const int GC_ON_GOLD_COW				= (int)Packet_GC.PACKET_GC.GC_ON_GOLD_COW;
	public const int GC_REMOVE_BUFF_FROM_CHAR	= (int)Packet_GC.PACKET_GC.GC_REMOVE_BUFF_FROM_CHAR;
	public const int GC_TAKE_SKILLCARD			= (int)Packet_GC.PACKET_GC.GC_TAKE_SKILLCARD;

	public const int CG_MIX_CHARACTER			= (int)Packet_CG.PACKET_CG.CG_MIX_CHARACTER;
	// The same request as P_CG_USE_RANK_REWARD_GUILD (51-byte week rank name).
	public const int CG_USE_GUILD_RANK_REWARD	= (int)Packet_CG.PACKET_CG.CG_USE_RANK_REWARD_GUILD;
}
