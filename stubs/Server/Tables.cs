// Plain stand-in for the game's servers: the few rows of the packed data tables (Resources/Data,
// headerless fixed-width, as the client's DataManager reads them) that the servers' answers take. A
// table's field names and widths are those of the first line of its text source (data/<table>.txt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

public static class Tables
{
	public static string DataDir = "Resources/Data";
	public static string SourceDir = "data";

	/// <summary>
	/// Every row of a packed table, read with the layout its text source names: numbers as long or
	/// double, texts as string, by field name.
	/// </summary>
	public static List<Dictionary<string, object>> Rows(string table)
	{
		string source = Path.Combine(SourceDir, table + ".txt");
		if (!File.Exists(source))
			return new List<Dictionary<string, object>>();
		var fields = File.ReadLines(source).First().TrimStart('#').Split('|').Select(f => f.Trim().Split(' ')).ToArray();
		return Rows(table, reader =>
		{
			var row = new Dictionary<string, object>();
			foreach (string[] field in fields)
				row[field[1]] = Read(reader, field[0]);
			return row;
		});
	}

	static object Read(BinaryReader reader, string kind)
	{
		switch (kind)
		{
			case "i8": return (long)reader.ReadSByte();
			case "u8": return (long)reader.ReadByte();
			case "i16": return (long)reader.ReadInt16();
			case "u16": return (long)reader.ReadUInt16();
			case "i32": return (long)reader.ReadInt32();
			case "u32": return (long)reader.ReadUInt32();
			case "i64": return reader.ReadInt64();
			case "u64": return (long)reader.ReadUInt64();
			case "f32": return (double)reader.ReadSingle();
			case "f64": return reader.ReadDouble();
			case "bool": return reader.ReadBoolean() ? 1L : 0L;
		}
		return Encoding.UTF8.GetString(reader.ReadBytes(int.Parse(kind.Substring(1)))).TrimEnd('\0');
	}

	/// <summary>
	/// The first row of a table whose field has the value, or null.
	/// </summary>
	public static Dictionary<string, object> Find(string table, string field, long value) => Rows(table).FirstOrDefault(r => Convert.ToInt64(r[field]) == value);

	/// <summary>
	/// A row's whole-number field.
	/// </summary>
	public static long Int(Dictionary<string, object> row, string field) => Convert.ToInt64(row[field]);

	/// <summary>
	/// The create-scene rows: the character a new account may choose, with its dice and skill cards.
	/// </summary>
	public static List<CREATE_SCENE_CHRACTER_INFO> StartCharacters()
	{
		return Rows("CreateScene_Char_List", reader =>
		{
			var row = new CREATE_SCENE_CHRACTER_INFO { itemInfoID_Char = reader.ReadInt32(), itemInfoID_Dice = reader.ReadInt32() };
			for (int i = 0; i < 9; i++)
				row.itemInfoID_skill[i] = reader.ReadInt32();
			for (int i = 0; i < 4; i++)
				row.itemInfoID_Intance[i] = reader.ReadInt32();
			for (int i = 0; i < 4; i++)
				row.itemInfoID_Intance_Value[i] = reader.ReadInt64();
			row.changeNicknameCount = reader.ReadInt32();
			return row;
		});
	}

	/// <summary>
	/// The rows of a packed table, each read by a reader over its fixed-size bytes.
	/// </summary>
	static List<BinaryReader> Rows(string table, int size) => Rows(table, reader => new BinaryReader(new MemoryStream(reader.ReadBytes(size))));

	/// <summary>
	/// The user level of an amount of exp: the UserLevel rows whose limit it has reached.
	/// </summary>
	public static int UserLevel(long exp) => Rows("UserLevel", 248).Count(r => r.ReadInt64() <= exp);

	/// <summary>
	/// The guildinfo row (the last, as the client keeps it): level, members, price.
	/// </summary>
	public static GUILD_CREATE_INFO GuildCreate() => Rows("guildinfo", 100).Select(r => new GUILD_CREATE_INFO
	{
		limituserlevel = r.ReadInt32(), usercountMax = r.ReadInt32(), itemType = r.ReadInt32(), iteminfo_value = r.ReadInt64(),
	}).LastOrDefault();

	/// <summary>
	/// The rankinfo_guild row: the guild week's cycle, start, play and reward hours, match rounds.
	/// </summary>
	public static RANK_INFO_GUILD GuildRankInfo() => Rows("rankinfo_guild", 96).Select(r =>
	{
		var row = new RANK_INFO_GUILD { weekCycle = r.ReadInt32(), startWeeak = r.ReadInt32(), startHour = r.ReadInt32(), playHour = r.ReadInt32(), rewardHour = r.ReadInt32() };
		for (int i = 0; i < 4; i++)
		{
			row.matchableSeconds[i, 0] = r.ReadInt32();
			row.matchableSeconds[i, 1] = r.ReadInt32();
		}
		return row;
	}).LastOrDefault();

	/// <summary>
	/// The guild_level_setting rows as (level, exp).
	/// </summary>
	public static IEnumerable<(int level, long exp)> GuildLevels() => Rows("guild_level_setting", 12 + 10 * 160).Select(r => (r.ReadInt32(), r.ReadInt64()));

	/// <summary>
	/// The guild_skin ids, the first being a new guild's agit.
	/// </summary>
	public static IEnumerable<int> GuildSkins() => Rows("guild_skin", 12 + 64 + 256).Select(r => r.ReadInt32());

	/// <summary>
	/// A table's records of the given width, each as its bytes (none when the file is missing).
	/// </summary>
	public static List<byte[]> Records(string table, int width) => Rows(table, reader => reader.ReadBytes(width));

	/// <summary>
	/// The rows of a table, each as its numbers in field order (a text field reads as 0); layout names
	/// each field's type as the table's text source does ("i32 i64 s32 ..."). No file, no rows. With
	/// texts, each row's text fields are added to it in order.
	/// </summary>
	public static List<long[]> Rows(string table, string layout, List<string[]> texts = null)
	{
		string[] fields = layout.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		return Rows(table, reader =>
		{
			var row = new long[fields.Length];
			var text = new List<string>();
			for (int i = 0; i < fields.Length; i++)
			{
				object value = Read(reader, fields[i]);
				if (value is string s)
					text.Add(s);
				else
					row[i] = value is double d ? (long)d : (long)value;
			}
			texts?.Add(text.ToArray());
			return row;
		});
	}

	/// <summary>
	/// The row of a table whose first field is id, or null.
	/// </summary>
	public static long[] Row(string table, string layout, long id) => Rows(table, layout).Find(r => r[0] == id);

	/// <summary>
	/// Every row of a packed table, each read by read; none when the table is not there.
	/// </summary>
	public static List<T> Rows<T>(string table, Func<BinaryReader, T> read)
	{
		var rows = new List<T>();
		string path = Path.Combine(DataDir, table + ".bytes");
		if (!File.Exists(path))
			return rows;
		using var reader = new BinaryReader(File.OpenRead(path));
		while (reader.BaseStream.Position < reader.BaseStream.Length)
			rows.Add(read(reader));
		return rows;
	}
}
