// Plain stand-in for the game's servers: the few rows of the packed data tables (Resources/Data,
// headerless fixed-width, as the client's DataManager reads them) that the servers' answers take.
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class Tables
{
	public static string DataDir = "Resources/Data";

	/// <summary>
	/// The create-scene rows: the character a new account may choose, with its dice and skill cards.
	/// </summary>
	public static List<CREATE_SCENE_CHRACTER_INFO> StartCharacters()
	{
		var rows = new List<CREATE_SCENE_CHRACTER_INFO>();
		string path = Path.Combine(DataDir, "CreateScene_Char_List.bytes");
		if (!File.Exists(path))
			return rows;
		using var reader = new BinaryReader(File.OpenRead(path));
		while (reader.BaseStream.Position < reader.BaseStream.Length)
		{
			var row = new CREATE_SCENE_CHRACTER_INFO { itemInfoID_Char = reader.ReadInt32(), itemInfoID_Dice = reader.ReadInt32() };
			for (int i = 0; i < 9; i++)
				row.itemInfoID_skill[i] = reader.ReadInt32();
			for (int i = 0; i < 4; i++)
				row.itemInfoID_Intance[i] = reader.ReadInt32();
			for (int i = 0; i < 4; i++)
				row.itemInfoID_Intance_Value[i] = reader.ReadInt64();
			row.changeNicknameCount = reader.ReadInt32();
			rows.Add(row);
		}
		return rows;
	}

	/// <summary>
	/// The rows of a packed table that only the servers read (data/Server), each field read by its
	/// kind: "i32", "i64" or "sN" (N bytes of NUL-padded UTF-8).
	/// </summary>
	public static List<object[]> Rows(string table, params string[] kinds)
	{
		var rows = new List<object[]>();
		string path = Path.Combine(DataDir, table + ".bytes");
		if (!File.Exists(path))
			return rows;
		using var reader = new BinaryReader(File.OpenRead(path));
		while (reader.BaseStream.Position < reader.BaseStream.Length)
		{
			var row = new object[kinds.Length];
			for (int i = 0; i < kinds.Length; i++)
				row[i] = kinds[i] == "i32" ? reader.ReadInt32() : kinds[i] == "i64" ? reader.ReadInt64()
					: (object)Encoding.UTF8.GetString(reader.ReadBytes(int.Parse(kinds[i].Substring(1)))).TrimEnd('\0');
			rows.Add(row);
		}
		return rows;
	}
}
