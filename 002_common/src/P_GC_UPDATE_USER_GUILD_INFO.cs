/// <summary>
/// Decodes the header followed by a single guild record into guildInfo.
/// </summary>
public class P_GC_UPDATE_USER_GUILD_INFO : PACKET_BASE
{
	public USER_GUILD_INFO guildInfo = new USER_GUILD_INFO();

	public P_GC_UPDATE_USER_GUILD_INFO()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);
		offset = this.guildInfo.Decoding(buffer, offset);
		return offset;
	}
}
