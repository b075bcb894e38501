/*
 * Holds one item by type, id, amount, grade and enchant level, filled in from a binary stream.
 */
using UnityEngine;
using System.IO;

public class COMPLETE_PARTS_INFO
{
    public int itemType;
    public int itemInfoID;
    public long itemValue;
    public int grade;
    public int enchantValue;

    public COMPLETE_PARTS_INFO()
    {
        itemType = 0;
        itemInfoID = 0;
        itemValue = 0;
        grade = 0;
        enchantValue = 0;
    }

    /// <summary>
    /// Reads five fields in a fixed order (Int32, Int32, Int64, Int32, Int32), which is 24 bytes;
    /// the writer must use the same layout.
    /// </summary>
    public void Decoding( BinaryReader br )
    {
        itemType = br.ReadInt32();
        itemInfoID = br.ReadInt32();
        itemValue = br.ReadInt64();
        grade = br.ReadInt32();
        enchantValue = br.ReadInt32();
    }

}
