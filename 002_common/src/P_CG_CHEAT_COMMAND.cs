/*
 * Serializes a cheat-command packet whose payload is the raw command byte array, written right
 * after the base header.
 */
using UnityEngine;
using System.IO;

public class P_CG_CHEAT_COMMAND : PACKET_BASE
{

	/// <summary>
	/// Preallocated at 129 bytes; the whole array is sent, so assigning another length changes the
	/// packet size.
	/// </summary>
	public byte[] command = new byte[129];

	public P_CG_CHEAT_COMMAND() {
		type = (int)TYPE.C_CHEAT_COMMAND;	
	}

    public override byte[] Encoding()
    {
		
		MemoryStream stream = new MemoryStream();
		
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);		
		
		stream.Write(command, 0, command.Length);
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }
}
