// Plain stand-in for the game's servers: the few rows of the packed data tables (Resources/Data,
// headerless fixed-width, as the client's DataManager reads them) that the servers' answers take.
using System.Collections.Generic;
using System.IO;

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
	/// The rows of a table, each as its numbers in field order (a text field reads as 0); layout names
	/// each field's type as the table's text source does ("i32 i64 s32 ..."). No file, no rows. With
	/// texts, each row's text fields are added to it in order.
	/// </summary>
	public static List<long[]> Rows(string table, string layout, List<string[]> texts = null)
	{
		var rows = new List<long[]>();
		string path = Path.Combine(DataDir, table + ".bytes");
		if (!File.Exists(path))
			return rows;
		string[] fields = layout.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		using var reader = new BinaryReader(File.OpenRead(path));
		while (reader.BaseStream.Position < reader.BaseStream.Length)
		{
			var row = new long[fields.Length];
			var text = new List<string>();
			for (int i = 0; i < fields.Length; i++)
			{
				switch (fields[i])
				{
					case "i32": row[i] = reader.ReadInt32(); break;
					case "i64": row[i] = reader.ReadInt64(); break;
					case "f64": row[i] = (long)reader.ReadDouble(); break;
					case "bool": row[i] = reader.ReadBoolean() ? 1 : 0; break;
					default: text.Add(System.Text.Encoding.UTF8.GetString(reader.ReadBytes(int.Parse(fields[i].Substring(1)))).TrimEnd('\0')); break;
				}
			}
			rows.Add(row);
			texts?.Add(text.ToArray());
		}
		return rows;
	}

	/// <summary>
	/// The row of a table whose first field is id, or null.
	/// </summary>
	public static long[] Row(string table, string layout, long id) => Rows(table, layout).Find(r => r[0] == id);
}
