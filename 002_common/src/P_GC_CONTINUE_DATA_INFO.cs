/*
 * Decodes the full game snapshot a client needs to resume a match. After the base header and a
 * user ID, it hands four USER_PLAY_INFO slots and four USER_GAME_RECORD slots to their own
 * Decoding methods, each of which returns the offset where the next read starts. Fixed scalars and
 * two three-element skill arrays follow, then two counts, and finally the region and region-buff
 * lists those counts size. Every read depends on the one before it, so the order of the statements
 * is the wire layout.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class P_GC_CONTINUE_DATA_INFO : PACKET_GAME_BASE
{
    /// <summary>
    /// playInfo and gameRecordInfo hold four slots each, and decoding replaces every slot with a
    /// new object.
    /// </summary>
    public long user;    public USER_PLAY_INFO[] playInfo = new USER_PLAY_INFO[4];     public USER_GAME_RECORD[] gameRecordInfo = new USER_GAME_RECORD[4];     public int remainedCycle;    public int miniBattleMultiplyValue;    public int recentlyUseMiniBattleMultiplyValue;    public long goldCowPlayerId;    public int goldCowStep;    public long totalBettingMoney;    public long chargedTax;    public int exp;    public long ladderpoint;    public int [] mySkill = new int[ 3 ];    public int [] mySkillEnchant = new int[ 3 ];    public int currentStackBuffCount;    public int arriveRandomBlockBuffMultiplyValue;    public int regionCount;    public int regionBuffCount;    public List<Region> regions = new List<Region>();    public List<RegionBuff> regionBuffs = new List<RegionBuff>();

	public P_GC_CONTINUE_DATA_INFO() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		user = System.BitConverter.ToInt64(buffer,offset);	
        offset += sizeof(long);
		
		// Each slot gets a fresh object before decoding, so these arrays keep nothing from an
		// earlier decode on the same instance.
		for(int i = 0 ; i < 4 ; ++i)
		{ 
		    playInfo[i] = new USER_PLAY_INFO();
            offset = playInfo[i].Decoding(buffer , offset);
        }
		
		for(int i = 0 ; i < 4 ; ++i)
		{ 
		    gameRecordInfo[i] = new USER_GAME_RECORD();
            offset = gameRecordInfo[i].Decoding(buffer , offset);
        }
		
		// From here through ladderpoint, the scalars take 4+4+4+8+4+8+8+4+8 = 52 bytes.
		remainedCycle = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		miniBattleMultiplyValue = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		recentlyUseMiniBattleMultiplyValue = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		goldCowPlayerId = System.BitConverter.ToInt64(buffer,offset);	
        offset += sizeof(long);
		
		goldCowStep = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		totalBettingMoney = System.BitConverter.ToInt64(buffer,offset);	
        offset += sizeof(long);
		
		chargedTax = System.BitConverter.ToInt64(buffer,offset);	
        offset += sizeof(long);
		
		exp = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		ladderpoint = System.BitConverter.ToInt64(buffer,offset);	
        offset += sizeof(long);
		
		// The skills and enchants are read as two separate runs of three: all skills first, then
		// all enchants, 24 bytes in total.
		for(int i = 0 ; i < 3 ; ++i)
		{
            this.mySkill[i] = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		}
		
		for(int i = 0 ; i < 3 ; ++i)
		{
            this.mySkillEnchant[i] = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		}
		
		currentStackBuffCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		arriveRandomBlockBuffMultiplyValue = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		// Both counts are read before either list, so the region entries start right after
		// regionBuffCount rather than between the lists.
		regionCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		regionBuffCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		// Each region is 4+8+4+1+4+4 = 25 bytes. The one-byte bool means entries are not aligned
		// to 4 bytes.
		for(int i = 0 ; i < regionCount ; ++i)
		{
		    Region data = new Region();
		    data.id = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.owner = System.BitConverter.ToInt64(buffer,offset);	
            offset += sizeof(long);
		    data.grade = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.isGhost = System.BitConverter.ToBoolean(buffer,offset);	
            offset += sizeof(bool);
		    data.dropItemID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.dropItemProbID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    regions.Add(data);
		}
		
		// Each buff is 4+4+8+8+4+1+8 = 37 bytes. So 2 regions and 1 buff add 50 + 37 = 87 bytes
		// after the counts.
		for(int i = 0 ; i < regionBuffCount ; ++i)
		{
		    RegionBuff data = new RegionBuff();
		    data.id = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.buffType = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.buffValue = System.BitConverter.ToDouble(buffer,offset);	
            offset += sizeof(double);
		    data.triggerPlayerID = System.BitConverter.ToInt64(buffer,offset);	
            offset += sizeof(long);
		    data.turnCount = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.isImmortal = System.BitConverter.ToBoolean(buffer,offset);	
            offset += sizeof(bool);
		    data.additional = System.BitConverter.ToDouble(buffer,offset);	
            offset += sizeof(double);
		    regionBuffs.Add(data);
		}
		
		return offset;
	}
	
	/// <summary>
	/// A plain holder filled field by field in Decoding. Its field order matches the read order.
	/// </summary>
	public class Region
	{
		public int id;    public long owner;    public int grade;     public bool isGhost;    public int dropItemID;    public int dropItemProbID;
		
		public Region() { 

		}
	}
	public class RegionBuff
	{
		public int id;    public int buffType;    public double buffValue;    public long triggerPlayerID;    public int turnCount;     public bool isImmortal;     public double additional;
		
		public RegionBuff() { 

		}
	}
}
