using System.Collections.Generic;

/// <summary>
/// Which member stands on which tile of the agit map. A tile holds at most one member and a member
/// stands on at most one tile; each link can be looked up by tile, by member or by account.
/// </summary>
public class AgitBlockPlayerLink
{
	public class Data
	{
		public Block_AgitPlayer block;
		public AgitPlayer player;
	}

	private List<Data> _lstData = new List<Data>();

	public Data Get(Block_AgitPlayer block)
	{
		return _lstData.Find(x => x.block == block);
	}

	public Data Get(AgitPlayer player)
	{
		return _lstData.Find(x => x.player == player);
	}

	public Data Get(long accountSeq)
	{
		return _lstData.Find(x => x.player != null && x.player._guildUserInfo != null && x.player._guildUserInfo.account_seq == accountSeq);
	}

	/// <summary>
	/// Links player to block, dropping the player's previous tile and the tile's previous member.
	/// </summary>
	public void AddOrUpdate(Block_AgitPlayer block, AgitPlayer player)
	{
		_lstData.RemoveAll(x => x.block == block || x.player == player);

		Data data = new Data();
		data.block = block;
		data.player = player;
		_lstData.Add(data);
	}

	public void Remove(AgitPlayer player)
	{
		_lstData.RemoveAll(x => x.player == player);
	}

	public void Clear()
	{
		_lstData.Clear();
	}
}
