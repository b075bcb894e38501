/*
 * Decodes a 32-bit popup type followed by two fixed 32-byte raw fields, title then description,
 * copied without any text decoding.
 */
using System;
using UnityEngine;

public class P_GC_SHOW_STRINGKEY_POPUP : PACKET_GAME_BASE
{
    public int _popupType;    public byte[] _titleIndex = new byte[32];    public byte[] _descIndex = new byte[32];

	public P_GC_SHOW_STRINGKEY_POPUP() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		_popupType = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		// Each copy advances the offset by the full array length, so the payload is always 4+32+32
		// = 68 bytes.
		Buffer.BlockCopy(buffer , offset , this._titleIndex , 0 , this._titleIndex.Length);
		offset += _titleIndex.Length;
		
		Buffer.BlockCopy(buffer , offset , this._descIndex , 0 , this._descIndex.Length);
		offset += _descIndex.Length;
		
		return offset;
	}
}
