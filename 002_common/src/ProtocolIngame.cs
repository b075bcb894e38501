/*
 * Builds the request packets the client sends to the game server: shop purchases, equipping,
 * enchanting, smelting, inventory expansion, reselling, card mixing, and a few actions that carry
 * no arguments. Each is a subclass of PACKET_BASE with its own type code. Every Encoding follows
 * the same two-pass routine. It writes the base header, appends its fields in a fixed order with
 * BitConverter, stores the total stream length in size, then encodes the header again and writes
 * it over the first bytes. Some classes also override Decoding, which reads the same fields in the
 * same order and returns the offset just past them. The field order and byte widths here are the
 * wire layout, so any change must be matched wherever these packets are read.
 */
using System;
using System.IO;


// 선물 상점 구매 보냄
public class P_CG_BUY_GIFT_MALL : PACKET_BASE
{
    /// <summary>
    /// The constructor fixes this packet's code from the Packet_CG.PACKET_CG enum, and the shared
    /// header fields come from PACKET_BASE. This request carries no fields of its own.
    /// </summary>
    public P_CG_BUY_GIFT_MALL()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_GIFT_MALL;
    }   

    /// <summary>
    /// There is no payload, so the stream holds only the header and size ends up equal to the
    /// header's own length.
    /// </summary>
    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        // In the first pass the header is written with whatever size held beforehand. Its only job
        // is to reserve the header bytes and move the stream position past them.
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);
        
        // size is the whole packet length in bytes, header included. It is read only after every
        // field has been written, so it counts all of them.
        this.size = (int)stream.Length;

        // In the second pass the header is encoded again, now that size is final, and written over
        // the first pass from offset zero. This relies on base.Encoding returning the same number
        // of bytes both times; otherwise the overwrite would misalign the fields that follow.
        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        // MemoryStream.ToArray returns the entire contents regardless of the current position, so
        // seeking back to zero does not shorten the result.
        return stream.ToArray();
    }
}

// 이전 마일리지 상점 구매 보냄
public class P_CG_BUY_MILEAGE_OLDMALL : PACKET_BASE
{
    /// <summary>
    /// mallSeq is sent as 8 bytes, then productID as 4, so the payload is 12 bytes.
    /// </summary>
    public long mallSeq;
    public int productID;

    /// <summary>
    /// The type code is the only thing that tells this request apart from the other mall purchases
    /// that share its two-field layout.
    /// </summary>
    public P_CG_BUY_MILEAGE_OLDMALL()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_MILEAGE_OLDMALL;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	// BitConverter uses the machine's byte order, which is little-endian on common platforms.
    	// The counts 8 and 4 match the sizes of long and int, so each value is written whole.
    	stream.Write(BitConverter.GetBytes(this.mallSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.productID), 0, 4);
        
        // With a header of H bytes, size becomes H + 12 here.
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 마일리지 상점 아이템 구매
public class P_CG_BUY_MILEAGE_MALL : PACKET_BASE
{
    /// <summary>
    /// This has the same layout as the old-mileage request: an 8-byte mallSeq, then a 4-byte
    /// productID. Only the type code set in the constructor differs.
    /// </summary>
    public long mallSeq;
    public int productID;

    public P_CG_BUY_MILEAGE_MALL()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_MILEAGE_MALL;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	// The order of the two writes is part of the wire layout. Swapping them would make the
    	// receiver read the sequence number from the wrong bytes.
    	stream.Write(BitConverter.GetBytes(this.mallSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.productID), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}
    
// 토파즈 상점 구매 보냄
public class P_CG_BUY_TOPAZ_MALL : PACKET_BASE
{
    /// <summary>
    /// This has the same 12-byte payload as the other mall purchases: mallSeq, then productID.
    /// </summary>
    public long mallSeq;
    public int productID;

    public P_CG_BUY_TOPAZ_MALL()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_TOPAZ_MALL;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.mallSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.productID), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 뽑기 상점 구매 보냄
public class P_CG_BUY_GACHA_MALL : PACKET_BASE
{
    /// <summary>
    /// This has the same 12-byte mallSeq-then-productID payload. The receiver distinguishes the
    /// shops only by the type code.
    /// </summary>
    public long mallSeq;
    public int productID;

    public P_CG_BUY_GACHA_MALL()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_GACHA_MALL;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.mallSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.productID), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 지갑 상점 구매 보냄
public class P_CG_BUY_WALLET_MALL : PACKET_BASE
{
    /// <summary>
    /// This has the same 12-byte payload, mallSeq then productID, under its own type code.
    /// </summary>
    public long mallSeq;
    public int productID;

    public P_CG_BUY_WALLET_MALL()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_WALLET_MALL;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.mallSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.productID), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 배너 상점 구매 보냄
public class P_CG_BUY_BANNER_MALL : PACKET_BASE
{
    /// <summary>
    /// This has the same two fields, in the same order and widths, as the other mall purchases.
    /// </summary>
    public long mallSeq;
    public int productID;

    public P_CG_BUY_BANNER_MALL()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_BANNER_MALL;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.mallSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.productID), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 추천 상품 구매 보냄
public class P_CG_BUY_RECOMMEND_MALL : PACKET_BASE
{
    /// <summary>
    /// This has the same 12-byte layout. The type code assigned below is what routes it.
    /// </summary>
    public long mallSeq;
    public int productID;

    public P_CG_BUY_RECOMMEND_MALL()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_RECOMMEND_MALL;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.mallSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.productID), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 아이템 패키지 구매
public class P_CG_BUY_ITEM_PACKAGE : PACKET_BASE
{
    /// <summary>
    /// Only productID is sent, as 4 bytes, so size is the header length plus 4.
    /// </summary>
    public int productID;

    public P_CG_BUY_ITEM_PACKAGE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_ITEM_PACKAGE;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.productID), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 캐릭터 장착 보냄
public class P_CG_EQUIP_USER_CHARACTER : PACKET_BASE
{
    /// <summary>
    /// The 64-bit sequence of the item being equipped is the packet's only field.
    /// </summary>
    public long userItemSeq;

    public P_CG_EQUIP_USER_CHARACTER()
    {
        type = (int)Packet_CG.PACKET_CG.CG_EQUIP_USER_CHARACTER;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.userItemSeq), 0, 8);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }

    /// <summary>
    /// base.Decoding consumes the header starting at startOffset and returns where the body begins.
    /// The field is read from there, and the returned value points just past it so a caller can
    /// keep reading.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

    	// BitConverter.ToInt64 throws if fewer than eight bytes remain in buffer from offset.
    	userItemSeq = BitConverter.ToInt64(buffer, offset);
    	offset += 8;

        return offset;
    }
}

// 다이스 장착 보냄
public class P_CG_EQUIP_USER_DICE : PACKET_BASE
{
    /// <summary>
    /// userItemSeq is sent as 8 bytes, then equipSlot as 4, giving a 12-byte payload.
    /// </summary>
    public long userItemSeq;
    public int equipSlot;

    public P_CG_EQUIP_USER_DICE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_EQUIP_USER_DICE;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.userItemSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.equipSlot), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }

    /// <summary>
    /// Fields are read back in the order Encoding wrote them. For example, a body starting at
    /// offset 10 yields 22 as the returned offset (10 + 8 + 4).
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

    	userItemSeq = BitConverter.ToInt64(buffer, offset);
    	offset += 8;
    	equipSlot = BitConverter.ToInt32(buffer, offset);
    	offset += 4;

        return offset;
    }
}

// 스킬 카드 장착 보냄
public class P_CG_EQUIP_USER_SKILLCARD : PACKET_BASE
{
    /// <summary>
    /// A single 4-byte index is both sent and decoded.
    /// </summary>
    public int index;

    public P_CG_EQUIP_USER_SKILLCARD()
    {
        type = (int)Packet_CG.PACKET_CG.CG_EQUIP_USER_SKILLCARD;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.index), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }

    /// <summary>
    /// The returned offset is 4 bytes past where the header ended.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

    	index = BitConverter.ToInt32(buffer, offset);
    	offset += 4;

        return offset;
    }
}

// 덱 장착 보냄
public class P_CG_EQUIP_USER_SKILLCARD_DECK : PACKET_BASE
{
    public int index;
    /// <summary>
    /// The array is sized to MAX_EQUIP_SKILL_SLOT at construction, and unfilled slots stay 0.
    /// Encoding and Decoding both loop exactly that many times, so assigning a shorter array makes
    /// them throw IndexOutOfRangeException.
    /// </summary>
    public long[] userItemSeq = new long[(int)GLOBALCONST.MAX_EQUIP_SKILL_SLOT];

    public P_CG_EQUIP_USER_SKILLCARD_DECK()
    {
        type = (int)Packet_CG.PACKET_CG.CG_EQUIP_USER_SKILLCARD_DECK;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.index), 0, 4);
    	// Every slot is sent whether filled or not, so the payload is always 4 + 8 ×
    	// MAX_EQUIP_SKILL_SLOT bytes. With six slots, for example, that would be 52.
    	for(int i=0; i<(int)GLOBALCONST.MAX_EQUIP_SKILL_SLOT; ++i)
    	{
    	   	stream.Write(BitConverter.GetBytes(this.userItemSeq[i]), 0, 8);
        }
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

    	index = BitConverter.ToInt32(buffer, offset);
    	offset += 4;
    	// Decoding reads exactly as many slots as Encoding writes, storing them into the existing
    	// array rather than allocating a new one.
    	for(int i=0; i<(int)GLOBALCONST.MAX_EQUIP_SKILL_SLOT; ++i)
    	{
        	userItemSeq[i] = BitConverter.ToInt64(buffer, offset);
        	offset += 8;
        }

        return offset;
    }
}

// 영웅 장착 보냄
public class P_CG_EQUIP_USER_GOODS : PACKET_BASE
{
    public long[] userItemSeq = new long[9];

    public P_CG_EQUIP_USER_GOODS()
    {
        type = (int)Packet_CG.PACKET_CG.CG_EQUIP_USER_GOODS;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	for(int i=0; i<4; ++i)
    	{
		   	stream.Write(BitConverter.GetBytes(this.userItemSeq[i]), 0, 8);
        }
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 캐릭터 : 보유한 칭호 선택으로 장착
public class P_CG_EQUIP_CHARACTER_TITLE : PACKET_BASE
{
    public long titleID;  // int - > long 으로 변경함, 서버와 같이 맞춤.
    
    public P_CG_EQUIP_CHARACTER_TITLE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_EQUIP_CHARACTER_TITLE;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

        stream.Write(BitConverter.GetBytes(this.titleID), 0, 4);
    
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 캐릭터 숨겨진 카드 장착
public class P_CG_EQUIP_CHARACTER_HIDDEN_CARD : PACKET_BASE
{
    /// <summary>
    /// The character's 8-byte sequence is sent first, then the 4-byte card id, for a 12-byte
    /// payload.
    /// </summary>
    public long userCharacterSeq;
    public int hiddenCardID;

    public P_CG_EQUIP_CHARACTER_HIDDEN_CARD()
    {
        type = (int)Packet_CG.PACKET_CG.CG_EQUIP_CHARACTER_HIDDEN_CARD;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.userCharacterSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.hiddenCardID), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 캐릭터 숨겨진 카드 해금
public class P_CG_UNLOCK_CHARACTER_HIDDEN_CARD : PACKET_BASE
{
    /// <summary>
    /// This has the same field layout as the equip request above. Keeping the two in step lets the
    /// receiver parse both bodies the same way.
    /// </summary>
    public long userCharacterSeq;
    public int hiddenCardID;

    public P_CG_UNLOCK_CHARACTER_HIDDEN_CARD()
    {
        type = (int)Packet_CG.PACKET_CG.CG_UNLOCK_CHARACTER_HIDDEN_CARD;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.userCharacterSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.hiddenCardID), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 캐릭터 : 테이블에 있는 칭호로 해금시키는 패킷
public class P_CG_UNLOCK_CHARACTER_TITLE : PACKET_BASE
{
    /// <summary>
    /// The title id is sent as a 4-byte int.
    /// </summary>
    public int titleID;
    
    public P_CG_UNLOCK_CHARACTER_TITLE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_UNLOCK_CHARACTER_TITLE;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.titleID), 0, 4);
    
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 캐릭터 강화 보냄
public class P_CG_ENCHANT_CHARACTER : PACKET_BASE
{
    /// <summary>
    /// userItemSeq is sent first, followed by the count and then the list entries.
    /// </summary>
    public long userItemSeq;
    public long seq_count;
    /// <summary>
    /// seq_list is not allocated here. Before Encoding the caller must assign an array with at
    /// least seq_count entries, or the loop throws. With seq_count 0 the loop never runs, and the
    /// array may stay unset.
    /// </summary>
    public long [] seq_list;

    public P_CG_ENCHANT_CHARACTER()
    {
        type = (int)Packet_CG.PACKET_CG.CG_ENCHANT_CHARACTER;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.userItemSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.seq_count), 0, 4);
        // The loop is bounded by seq_count, not seq_list.Length, so any extra elements are
        // ignored. The payload is 12 + 8 × seq_count bytes; for example, 3 entries give 36.
        for(int i=0; i<this.seq_count; ++i)
        {
        	stream.Write(BitConverter.GetBytes(this.seq_list[i]), 0, 8);
        }
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 다이스 강화 보냄
public class P_CG_ENCHANT_DICE : PACKET_BASE
{
    /// <summary>
    /// The dice sequence is written before the dust sequence, for 16 bytes in all. The receiver
    /// depends on that order.
    /// </summary>
    public long userItemSeq_Dice;
    public long userItemSeq_DiceDust;

    public P_CG_ENCHANT_DICE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_ENCHANT_DICE;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.userItemSeq_Dice), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.userItemSeq_DiceDust), 0, 8);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 영웅 강화 보냄
public class P_CG_ENCHANT_GOODS : PACKET_BASE
{
    public long userItemSeq;
    /// <summary>
    /// The list has a fixed length of MAX_ENCHANT_SKILL_SLOT and every slot is always sent. Unused
    /// entries go out as 0.
    /// </summary>
    public long [] seq_list = new long[(int)GLOBALCONST.MAX_ENCHANT_SKILL_SLOT];

    public P_CG_ENCHANT_GOODS()
    {
        type = (int)Packet_CG.PACKET_CG.CG_ENCHANT_GOODS;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.userItemSeq), 0, 8);
    	// The payload is 8 + 8 × MAX_ENCHANT_SKILL_SLOT bytes, independent of how many entries are
    	// actually filled.
    	for(int i=0; i<(int)GLOBALCONST.MAX_ENCHANT_SKILL_SLOT; ++i)
    	{
        	stream.Write(BitConverter.GetBytes(this.seq_list[i]), 0, 8);
        }
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 아이템 제련 보냄
public class P_CG_SMELT_GOODS : PACKET_BASE
{
    public long userItemSeq;  // 제련할 dice
    public long userItemSeq_fixed;   // 제련 스톤

    public P_CG_SMELT_GOODS()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SMELT_GOODS;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	// The item being smelted is written first, then the stone, for a 16-byte payload.
    	stream.Write(BitConverter.GetBytes(this.userItemSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.userItemSeq_fixed), 0, 8);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 영웅 인벤토리 확장
public class P_CG_BUY_GOODS_INVENTORY : PACKET_BASE
{
    /// <summary>
    /// The requested inventory size is sent as a 4-byte int. No check is made on its range before
    /// sending.
    /// </summary>
    public int max_inventory;

    public P_CG_BUY_GOODS_INVENTORY()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_GOODS_INVENTORY;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.max_inventory), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 캐릭터 인벤토리 확장
public class P_CG_BUY_CHARACTER_INVENTORY : PACKET_BASE
{
    /// <summary>
    /// This has the same single 4-byte field as the goods inventory request; only the type code
    /// differs.
    /// </summary>
    public int max_inventory;

    public P_CG_BUY_CHARACTER_INVENTORY()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_CHARACTER_INVENTORY;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.max_inventory), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 스킬 카드 인벤토리 확장
public class P_CG_BUY_SKILLCARD_INVENTORY : PACKET_BASE
{
    /// <summary>
    /// This has the same single 4-byte field again, under the skill-card inventory type code.
    /// </summary>
    public int max_inventory;

    public P_CG_BUY_SKILLCARD_INVENTORY()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUY_SKILLCARD_INVENTORY;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.max_inventory), 0, 4);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 아이템 보상 보냄
public class P_CG_REWARD_DICE : PACKET_BASE
{
    /// <summary>
    /// The 8-byte item sequence is the only field.
    /// </summary>
    public long userItemSeq;

    public P_CG_REWARD_DICE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_REWARD_DICE;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.userItemSeq), 0, 8);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 다이스의 가루를 재판매 보냄
public class P_CG_RESELL_DICE_DUST : PACKET_BASE
{
    /// <summary>
    /// userItemSeq is sent first, then resellValue, each as 8 bytes.
    /// </summary>
    public long userItemSeq;
    public long resellValue;

    public P_CG_RESELL_DICE_DUST()
    {
        type = (int)Packet_CG.PACKET_CG.CG_RESELL_DICE_DUST;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.userItemSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.resellValue), 0, 8);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 캐릭터 대지판매 보냄
public class P_CG_RESELL_CHARACTER : PACKET_BASE
{
    /// <summary>
    /// The array has a fixed length of MAX_RESELL_SLOT. Every slot is sent, and slots the caller
    /// leaves untouched go out as 0.
    /// </summary>
    public long[] userItemSeq = new long[(int)GLOBALCONST.MAX_RESELL_SLOT];

    public P_CG_RESELL_CHARACTER()
    {
        type = (int)Packet_CG.PACKET_CG.CG_RESELL_CHARACTER;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	// The payload is 8 × MAX_RESELL_SLOT bytes, so its size does not depend on how many items
    	// are chosen.
    	for(int i=0; i<(int)GLOBALCONST.MAX_RESELL_SLOT; ++i)
    	{
		   	stream.Write(BitConverter.GetBytes(this.userItemSeq[i]), 0, 8);
        }
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 영웅 대지 판매 보냄
public class P_CG_RESELL_GOODS : PACKET_BASE
{
    /// <summary>
    /// This has the same fixed-length layout as the character resell request: MAX_RESELL_SLOT
    /// entries of 8 bytes each.
    /// </summary>
    public long[] userItemSeq = new long[(int)GLOBALCONST.MAX_RESELL_SLOT];

    public P_CG_RESELL_GOODS()
    {
        type = (int)Packet_CG.PACKET_CG.CG_RESELL_GOODS;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	for(int i=0; i<(int)GLOBALCONST.MAX_RESELL_SLOT; ++i)
    	{
		   	stream.Write(BitConverter.GetBytes(this.userItemSeq[i]), 0, 8);
        }
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 캐릭터 제련 보냄
public class P_CG_SMELT_CHARACTER : PACKET_BASE
{
    /// <summary>
    /// The 8-byte item sequence is the only field.
    /// </summary>
    public long userItemSeq;

    public P_CG_SMELT_CHARACTER()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SMELT_CHARACTER;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.userItemSeq), 0, 8);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 제련용 캐릭터 보냄
public class P_CG_SEMLT_CHARACTER_MATERIAL : PACKET_BASE
{
    /// <summary>
    /// The target item is written before the material, for a 16-byte payload.
    /// </summary>
    public long userItemSeq;
    public long materialSeq;

    public P_CG_SEMLT_CHARACTER_MATERIAL()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SEMLT_CHARACTER_MATERIAL;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.userItemSeq), 0, 8);
    	stream.Write(BitConverter.GetBytes(this.materialSeq), 0, 8);
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 스킬 카드 조합 하기
public class P_CG_MIX_SKILLCARD : PACKET_BASE
{
    /// <summary>
    /// mixID is sent as 4 bytes, followed by all MAX_INPUT_MIX_SLOT sequences at 8 bytes each.
    /// Every slot is written, with unused ones left at 0.
    /// </summary>
    public int                                  mixID;
    public long 	[] userItemSeq = new long[(int)GLOBALCONST.MAX_INPUT_MIX_SLOT];

    public P_CG_MIX_SKILLCARD()
    {
        type = (int)Packet_CG.PACKET_CG.CG_MIX_SKILLCARD;
    }   

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

    	stream.Write(BitConverter.GetBytes(this.mixID), 0, 4);
    	// The loop bound is the constant, not userItemSeq.Length, so the array must keep at least
    	// that many elements.
    	for(int i=0; i<(int)GLOBALCONST.MAX_INPUT_MIX_SLOT; ++i)
    	{
		   	stream.Write(BitConverter.GetBytes(this.userItemSeq[i]), 0, 8);
        }
        
        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }
}

// 무료충전소 사용
public class P_CG_USE_FREE_CHARGE : PACKET_BASE
{
    /// <summary>
    /// This request has no fields. Encoding emits only the header, so size equals the header
    /// length.
    /// </summary>
    public P_CG_USE_FREE_CHARGE()
    {
        type = (int)Packet_CG.PACKET_CG.CG_USE_FREE_CHARGE;
    }

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }

    /// <summary>
    /// With no body to read, Decoding returns exactly the offset base.Decoding reached after the
    /// header.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

        return offset;
    }
}

// 번영의 방패 사용
public class P_CG_USE_JOY_SHIELD : PACKET_BASE
{
    /// <summary>
    /// This is a header-only request, handled the same way as the free-charge one.
    /// </summary>
    public P_CG_USE_JOY_SHIELD()
    {
        type = (int)Packet_CG.PACKET_CG.CG_USE_JOY_SHIELD;
    }

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }

    /// <summary>
    /// This returns the header's end offset unchanged because there is no body.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

        return offset;
    }
}

// 번영의 치유
public class P_CG_USE_JOY_RECOVERY : PACKET_BASE
{
    /// <summary>
    /// This is also header-only. Its type code alone identifies the action.
    /// </summary>
    public P_CG_USE_JOY_RECOVERY()
    {
        type = (int)Packet_CG.PACKET_CG.CG_USE_JOY_RECOVERY;
    }

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

        return offset;
    }
}

// 출석체크 보상 사용
public class P_CG_USE_DAILY_REWARD : PACKET_BASE
{
    /// <summary>
    /// This is header-only. Encoding writes the header twice, the second time after size is set.
    /// </summary>
    public P_CG_USE_DAILY_REWARD()
    {
        type = (int)Packet_CG.PACKET_CG.CG_USE_DAILY_REWARD;
    }

    public override Byte[] Encoding()
    {
        MemoryStream stream = new MemoryStream();
        Byte[] b = base.Encoding();
        stream.Write(b, 0, b.Length);

        this.size = (int)stream.Length;

        b = base.Encoding();
        stream.Seek(0, SeekOrigin.Begin);
        stream.Write(b, 0, b.Length);

        return stream.ToArray();
    }

    /// <summary>
    /// Decoding consumes only the header and passes its end offset straight back.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

        return offset;
    }
}
