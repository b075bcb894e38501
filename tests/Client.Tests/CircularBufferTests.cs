using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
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
		buffer.WriteBytes(new byte[] { 1, 2 }, 3);
		Assert.Equal(0, buffer.Length());
	}

	// The connect callback runs on a worker thread: an Update on the game thread while it is still at work
	// (here: at its log line) must leave the result to a later Update, not take the flag without its delegate.
	[Fact]
	public void AnUpdateDuringTheConnectCallbackLeavesTheResultToTheNextUpdate()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var socket = new ClientScoket();
		Application.LogCallback update = (condition, stackTrace, type) => { if (condition == "Callback_Connected t") socket.Update(); };
		Application.logMessageReceived += update;
		try
		{
			Assert.True(ConnectAndWait(socket, listener));
		}
		finally
		{
			Application.logMessageReceived -= update;
			socket.Close(false);
			listener.Stop();
		}
	}

	// A second Connect after the first has finished and been dropped (as the game's Disconnect does) must connect again.
	[Fact]
	public void ASecondConnectAfterTheFirstFinishedConnectsAgain()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var socket = new ClientScoket();
		try
		{
			Assert.True(ConnectAndWait(socket, listener));
			socket.Disconnect();
			Assert.True(ConnectAndWait(socket, listener));
		}
		finally
		{
			socket.Close(false);
			listener.Stop();
		}
	}

	// Close(true) on a live connection must reach the disconnect delegate on the next Update, though the socket is gone.
	[Fact]
	public void CloseWithCallbackFiresTheDisconnectOnTheNextUpdate()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var socket = new ClientScoket();
		bool disconnected = false;
		socket.SetDelegateDisconnect(() => disconnected = true);
		Assert.True(ConnectAndWait(socket, listener));
		socket.Close(true);
		socket.Update();
		listener.Stop();
		Assert.True(disconnected);
	}

	// Connects and pumps Update until the connect result arrives; false also when Connect itself refuses.
	private static bool ConnectAndWait(ClientScoket socket, TcpListener listener)
	{
		bool? connected = null;
		socket.SetDelegateConnect(ok => connected = ok);
		if (!socket.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, null))
		{
			return false;
		}
		for (int i = 0; i < 300 && connected == null; i++)
		{
			Thread.Sleep(10);
			socket.Update();
		}
		return connected == true;
	}
}
