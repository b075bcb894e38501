/*
 * Runs a TCP client on asynchronous socket callbacks, which fire on other threads: received chunks
 * are appended to a CircularBuffer under _thisLock. The caller polls Update, which hands on work
 * from those threads: a pending connect result, a pending disconnect, or at most one complete
 * packet per call. Socket errors do not call back directly; ClosePacket appends the configured
 * disconnect packet to the receive buffer, so the packet parser sees it like any other packet. A
 * connect result is stored as _actionConnect plus the _callBackConnect flag, and the connect
 * delegate runs inside the next Update.
 */
using GodLib;
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Timers;
using UnityEngine;

public class ClientScoket
{
	private Socket _socket;

	private const int RECEIVE_BUFFER_SIZE = 1024;

	private const int _headerSize = 8;

	private DelegatePacketParser _packetParser;

	private DelegateDisconnect _disconnect;

	private DelegateConnect _conncet;

	private bool _callBackDisconnect;

	private bool _callBackConnect;

	private Action<DelegateConnect> _actionConnect;

	private byte[] _disconnectPacket;

	private object _thisLock = new object();

	private CircularBuffer _circularBuffer = new CircularBuffer();

	private System.Timers.Timer _connectTimeout = new System.Timers.Timer(10000.0);

	public bool IsConnected()
	{
		return this._socket != null && this._socket.Connected;
	}

	public void Update()
	{
		// Keeps running after Close so that a pending disconnect callback is still delivered.
		if (this._socket == null && !this._callBackDisconnect)
		{
			return;
		}
		lock (this._thisLock)
		{
			if (this._callBackConnect)
			{
				if (this._actionConnect != null)
				{
					this._actionConnect(this._conncet);
				}
				this._callBackConnect = false;
				// Returns straight after the connect result; buffered packets wait for the next
				// call.
				return;
			}
			if (this._callBackDisconnect)
			{
				if (this._disconnect != null)
				{
					this._disconnect();
				}
				this._callBackDisconnect = false;
			}
			if (!this._circularBuffer.PeekBytes(8L))
			{
				return;
			}
			// Peeks the 8-byte header without moving the read head, so the later read of size
			// bytes starts at the header.
			byte[] buffer = this._circularBuffer.ReadBytes(8L, true);
			PACKET_BASE packetBase = new PACKET_BASE();
			packetBase.Decoding(buffer, 0);
			// The size counts the header: size 20 is an 8-byte header plus 12 bytes of body, and
			// the parser gets all 20 bytes.
			if ((long)packetBase.size < (long)_headerSize)
			{
				MLog.LogError("invalid packet size:" + packetBase.size);
				// Flushes before ClosePacket, so the disconnect packet is the only data left to
				// parse.
				this._circularBuffer.Flush();
				this.ClosePacket();
				return;
			}
			if (!this._circularBuffer.PeekBytes((long)packetBase.size))
			{
				return;
			}
			byte[] array = this._circularBuffer.ReadBytes((long)packetBase.size, false);
			if (this._packetParser != null)
			{
				this._packetParser(packetBase.type, array);
			}
			// The buffer only grows, so it is reset once everything written has been read.
			if (this._circularBuffer._ReadHead == this._circularBuffer._WriteHead)
			{
				this._circularBuffer.Flush();
			}
		}
	}

	public void SetDelegatePacketParser(DelegatePacketParser parser)
	{
		if (this._packetParser != null)
		{
			// Removing a delegate from itself leaves null, so the new handler replaces the old one
			// rather than joining it.
			this._packetParser -= this._packetParser;
		}
		this._packetParser = parser;
	}

	public void SetDelegateDisconnect(DelegateDisconnect disconnect)
	{
		if (this._disconnect != null)
		{
			this._disconnect -= this._disconnect;
		}
		this._disconnect = disconnect;
	}

	public void SetDelegateConnect(DelegateConnect connect)
	{
		if (this._conncet != null)
		{
			this._conncet -= this._conncet;
		}
		this._conncet = connect;
	}

	public bool Connect(string host, int port, byte[] disconnectPacket)
	{
		try
		{
			// Refuses while a socket exists; a timed-out socket is closed but not cleared.
			if (this._socket != null)
			{
				return false;
			}
			this._circularBuffer.Flush();
			this.Close(false);
			AddressFamily addressFamily = AddressFamily.InterNetwork;
			// Resolves synchronously, so this call can block.
			IPHostEntry hostEntry = Dns.GetHostEntry(host);
			IPAddress address = hostEntry.AddressList[0];
			// Picks the first IPv6 address; failing that, the loop ends on the last address as
			// IPv4: [v4a, v4b] gives v4b, and [v4a, v6] gives v6.
			foreach (IPAddress candidate in hostEntry.AddressList)
			{
				address = candidate;
				if (candidate.AddressFamily == AddressFamily.InterNetworkV6)
				{
					addressFamily = AddressFamily.InterNetworkV6;
					break;
				}
			}
			AsyncCallback callback = new AsyncCallback(this.Callback_Connected);
			this._socket = new Socket(addressFamily, SocketType.Stream, ProtocolType.Tcp);
			IPEndPoint remoteEP = new IPEndPoint(address, port);
			MLog.Log("connIpAddress:" + address.ToString() + ", addressFamily:" + addressFamily.ToString());
			this._connectTimeout.Elapsed += new ElapsedEventHandler(this.CallBack_ConnectTimeout);
			// The timer was built with 10000 ms, so the connect attempt gets 10 seconds.
			this._connectTimeout.Start();
			this._socket.BeginConnect(remoteEP, callback, this._socket);
			this._disconnectPacket = disconnectPacket;
			return true;
		}
		catch (Exception ex)
		{
			MLog.Log("Exception Connect:" + ex.Message);
			// With true, a socket already created here is closed and the disconnect delegate runs
			// on the next Update.
			this.Close(true);
		}
		return false;
	}

	private void CallBack_ConnectTimeout(object sender, ElapsedEventArgs e)
	{
		this._connectTimeout.Stop();
		// Runs on a timer thread; closing the socket makes the pending BeginConnect end in
		// Callback_Connected's ObjectDisposedException branch.
		this._socket.Close();
		this._actionConnect = delegate(DelegateConnect _conncet)
		{
			// The parameter is the delegate that Update passes in, which is the _conncet field.
			_conncet(false);
		};
		lock (this._thisLock)
		{
			this._callBackConnect = true;
		}
	}

	/// <summary>
	/// Stops the timeout, then flags the result only once its delegate is assigned, so Update never
	/// sees the flag without it.
	/// </summary>
	private void Callback_Connected(IAsyncResult ar)
	{
		this._connectTimeout.Stop();
		try
		{
			Debug.Log("Callback_Connected t");
			Socket result = (Socket)ar.AsyncState;
			result.EndConnect(ar);
			// Receiving starts before the success result is flagged, so data may already be
			// buffered when Update reports the connection.
			this.BeginReceive();
			this._actionConnect = delegate(DelegateConnect action)
			{
				action(true);
			};
		}
		catch (SocketException ex)
		{
			global::util.Unused(ex);
			Debug.Log("Callback_Connected SocketException ex: " + ex.ErrorCode);
			this._actionConnect = delegate(DelegateConnect action)
			{
				action(false);
			};
		}
		catch (ObjectDisposedException ex)
		{
			// Thrown (on Mono and before .NET 7) when the timeout or Close closed the socket first: the timeout
			// flags its own result, Close wants none.
			global::util.Unused(ex);
			return;
		}
		lock (this._thisLock)
		{
			this._callBackConnect = true;
		}
	}

	public bool Disconnect()
	{
		this.Close(false);
		return true;
	}

	public void BeginReceive()
	{
		AsyncCallback callback = new AsyncCallback(this.ReceiveCallBack);
		byte[] buffer = new byte[1024];
		// As Send does: a socket closed meanwhile (Close sets it to null) ends the receiving, not the thread.
		try
		{
			// The buffer is passed as the async state so ReceiveCallBack can find the bytes this
			// receive filled.
			this._socket.BeginReceive(buffer, 0, 1024, SocketFlags.None, callback, buffer);
		}
		catch (Exception ex)
		{
			global::util.Unused(ex);
			this.ClosePacket();
		}
	}

	public void Send(byte[] buffer)
	{
		if (this._socket == null)
		{
			MLog.LogError("null == _socket");
			return;
		}
		if (!this._socket.Connected)
		{
			MLog.LogError("!_socket.Connected");
			return;
		}
		try
		{
			// Errors reported later in SendCallBack also end in ClosePacket.
			this._socket.BeginSend(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(this.SendCallBack), this._socket);
		}
		catch (Exception ex)
		{
			global::util.Unused(ex);
			this.ClosePacket();
		}
	}

	/// <summary>
	/// Each receive uses a fresh 1024-byte buffer; only the first bytesRead bytes are valid.
	/// </summary>
	private void ReceiveCallBack(IAsyncResult ar)
	{
		byte[] array = (byte[])ar.AsyncState;
		int bytesRead = 0;
		try
		{
			bytesRead = this._socket.EndReceive(ar);
		}
		catch
		{
			this.ClosePacket();
			return;
		}
		// Zero bytes means the peer closed the connection.
		if (bytesRead <= 0)
		{
			this.ClosePacket();
			return;
		}
		lock (this._thisLock)
		{
			// Locked because Update reads the same buffer on the polling thread.
			this._circularBuffer.WriteBytes(array, bytesRead);
		}
		// Re-arms the receive after each chunk, so receiving continues until an error or a close.
		this.BeginReceive();
	}

	private void SendCallBack(IAsyncResult ar)
	{
		try
		{
			Socket socket = (Socket)ar.AsyncState;
			this._socket.EndSend(ar);
			// Compares the socket given when the send started with the current one; a replaced
			// socket, or a null one that throws here, is treated as a disconnect.
			if (this._socket != socket)
			{
				this.ClosePacket();
			}
		}
		catch (Exception ex)
		{
			global::util.Unused(ex);
			this.ClosePacket();
		}
	}

	public void ClosePacket()
	{
		lock (this._thisLock)
		{
			if (this._socket == null)
			{
				return;
			}
			// Does not close the socket; the disconnect packet is queued for Update to parse.
			if (this._disconnectPacket != null)
			{
				this._circularBuffer.WriteBytes(this._disconnectPacket, this._disconnectPacket.Length);
			}
		}
	}

	/// <summary>
	/// With callback true the disconnect delegate runs on the next Update.
	/// </summary>
	public void Close(bool callback = true)
	{
		if (this._socket != null)
		{
			lock (this._thisLock)
			{
				if (this._socket.Connected)
				{
					try
					{
						this._socket.Shutdown(SocketShutdown.Both);
						this._socket.Disconnect(false);
					}
					catch (Exception ex)
					{
						// Shutdown and Disconnect errors are ignored so that the socket is still
						// closed and cleared below.
						global::util.Unused(ex);
					}
				}
				if (callback)
				{
					this._callBackDisconnect = true;
				}
				this._socket.Close();
				this._socket = null;
				// Unparsed received data is discarded.
				this._circularBuffer.Flush();
			}
		}
	}

	public static object ByteToStructure(byte[] data, Type type)
	{
		// Returns null unless the byte count matches the marshalled size of the type exactly.
		if (Marshal.SizeOf(type) != data.Length)
		{
			return null;
		}
		// The bytes are copied into unmanaged memory, read back as the structure, and the memory
		// is freed.
		IntPtr intPtr = Marshal.AllocHGlobal(data.Length);
		Marshal.Copy(data, 0, intPtr, data.Length);
		object result = Marshal.PtrToStructure(intPtr, type);
		Marshal.FreeHGlobal(intPtr);
		return result;
	}
}
