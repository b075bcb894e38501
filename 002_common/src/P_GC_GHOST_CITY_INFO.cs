/*
 * Decodes a count of ghost cities and, for each one, a 32-bit ID and grade that are appended to
 * cityList.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class P_GC_GHOST_CITY_INFO : PACKET_GAME_BASE
{
    public int cityCount;    public List<GhostCity> cityList = new List<GhostCity>();

	public P_GC_GHOST_CITY_INFO() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		cityCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		// Entries are 8 bytes each. A count of 3 reads 24 bytes after the count, and zero or less
		// reads none.
		for(int i = 0 ; i < cityCount ; ++i)
		{
		    GhostCity data = new GhostCity();
		    data.id = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.grade = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    cityList.Add(data);
		}
		
		return offset;
	}
	
	public class GhostCity
	{
		public int id;    public int grade;

		public GhostCity() { 

		}
	}
}
