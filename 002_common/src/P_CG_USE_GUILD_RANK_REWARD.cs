/*
 * Serializes a request made of the header followed by the whole fixed name buffer, with the header
 * redone once the total size is known.
 */
using UnityEngine;
using System.IO;

public class P_CG_USE_GUILD_RANK_REWARD : PACKET_BASE
{
    public byte[] week_rankname = new byte[51];			// (주간길드랭킹)랭킹보상 원하는 요일 (요일+\0)
    
    public P_CG_USE_GUILD_RANK_REWARD()     {      type = PROTOCOL.CG_USE_GUILD_RANK_REWARD;     }
	
	public override byte[] Encoding() 
	{
		MemoryStream ms = new MemoryStream ();
		
		byte[] buffer = base.Encoding ();
		ms.Write (buffer, 0, buffer.Length);
		// All 51 bytes are sent however short the text is, so the packet length never varies.
		ms.Write(week_rankname, 0, week_rankname.Length);
		size = (int) ms.Length;		buffer = base.Encoding ();
		ms.Seek (0, SeekOrigin.Begin);		ms.Write (buffer, 0, buffer.Length);
		
		return ms.ToArray ();
	}
}
