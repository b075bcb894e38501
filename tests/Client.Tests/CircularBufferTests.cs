using Xunit;

// The socket receive buffer (ClientScoket writes into it, Update reads one packet a frame).
public class CircularBufferTests
{
	[Fact]
	public void WritesThenReadsInOrderAndPeekKeepsTheHead()
	{
		var buffer = new CircularBuffer();
		buffer.WriteBytes(new byte[] { 1, 2, 3, 4 }, 4);
		buffer.WriteBytes(new byte[] { 5, 6 }, 2);

		// Passing true leaves the bytes in place, so the next read starts again at 1.
		Assert.Equal(new byte[] { 1, 2 }, buffer.ReadBytes(2, true));
		Assert.Equal(new byte[] { 1, 2, 3 }, buffer.ReadBytes(3, false));
		Assert.Equal(3, buffer.Length());
		Assert.True(buffer.PeekBytes(3));
		Assert.False(buffer.PeekBytes(4));
		Assert.Equal(new byte[] { 4, 5, 6 }, buffer.ReadBytes(3, false));
	}

	[Fact]
	public void ALengthPastTheSourceIsDropped()
	{
		var buffer = new CircularBuffer();
		// A length of 3 from a 2-byte source writes nothing at all, not even the two bytes that
		// exist.
		buffer.WriteBytes(new byte[] { 1, 2 }, 3);
		Assert.Equal(0, buffer.Length());
	}
}
