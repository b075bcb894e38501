/*
 * Serializes a user-info update made of sex, three reject flags, detail_info_type and
 * friend_search_flag, written in that order. The ints use 4 bytes and the bools 1 byte each.
 */
using System.IO;
using System;

public class P_CG_UPDATE_USER_INFO : PACKET_BASE
{
	
	public int sex;
	public bool boast_reject_flag;
	public bool spoint_reject_flag;
	public bool picture_reject_flag;
	public int detail_info_type;
	public bool friend_search_flag;
	
	public P_CG_UPDATE_USER_INFO() {
		type = (int)TYPE.C_UPDATE_USER_INFO;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
		
		
		stream.Write(BitConverter.GetBytes(sex), 0, 4);
		stream.Write(BitConverter.GetBytes(boast_reject_flag), 0, 1);
		stream.Write(BitConverter.GetBytes(spoint_reject_flag), 0, 1);
		stream.Write(BitConverter.GetBytes(picture_reject_flag), 0, 1);
		stream.Write(BitConverter.GetBytes(detail_info_type), 0, 4);
		stream.Write(BitConverter.GetBytes(friend_search_flag), 0, 1);
		
		
		// The payload is 4+1+1+1+4+1 = 12 bytes with no padding, so detail_info_type begins 7
		// bytes after the header.
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

}
