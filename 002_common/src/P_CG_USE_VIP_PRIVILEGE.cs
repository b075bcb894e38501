/*
 * Serializes a VIP privilege use request whose payload is the 4-byte vipPrivilegeType in host byte
 * order. The header is encoded again once size is known.
 */
using System.IO;
using System;

public class P_CG_USE_VIP_PRIVILEGE : PACKET_BASE
{
	
	public int vipPrivilegeType;
	
	public P_CG_USE_VIP_PRIVILEGE() {
		type = (int)TYPE.C_VIP_PRIVILEGE;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
		
		
		stream.Write(BitConverter.GetBytes(vipPrivilegeType), 0, 4);
		
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

}
