public class P_GC_UPDATE_USER_GUILD_INFO : PACKET_BASE
{
	public USER_GUILD_INFO guildInfo = new USER_GUILD_INFO();

	public P_GC_UPDATE_USER_GUILD_INFO()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = base.Decoding(buffer, startOffset);
		// The offset returned by the nested decoder becomes the packet's end.
		num = this.guildInfo.Decoding(buffer, num);
		return num;
	}
}
