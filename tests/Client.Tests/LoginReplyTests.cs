using System;
using Xunit;

// The game server's login answer, decoded and handled by the client's own receiver.
public class LoginReplyTests
{
	static byte[] GcLogin(int result)
	{
		var bytes = new byte[16];
		BitConverter.GetBytes(16).CopyTo(bytes, 0);
		BitConverter.GetBytes((int)Packet_GC.PACKET_GC.GC_LOGIN).CopyTo(bytes, 4);
		BitConverter.GetBytes(result).CopyTo(bytes, 8);
		return bytes;
	}

	[Fact]
	public void AnUnknownLoginResultIsRefused()
	{
		Assert.False(NetworkProcess.Instance().Receiver((int)Packet_GC.PACKET_GC.GC_LOGIN, GcLogin(7)));
	}
}
