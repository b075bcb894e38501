// Plain stand-in for the game's servers: the binary packet layout. A CG packet is read as its Encoding
// writes it and a GC packet written as the client's Decoding reads it: fields in declaration order
// (base class first), fixed-size arrays as long as a new instance makes them, lists element by element.
// A type that the client reads in another order is named in Orders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

public static class Wire
{
	/// <summary>
	/// Field order of the types whose Decoding/Encoding does not follow declaration order; a field
	/// left out is not on the wire. A name "x:4" writes only the first 4 bytes of a wider number; an
	/// empty name after it fills the rest of that number's width with zeros. An array "x#4" has 4
	/// elements on the wire, "x#n" as many as the field n read before it holds.
	/// </summary>
	static readonly Dictionary<Type, string[]> Orders = new Dictionary<Type, string[]>
	{
		[typeof(USER_INFO)] = new[] { "gameDBNo", "accountSeq", "nickName", "snsPicURL", "serverID", "IAPType", "logintime", "logouttime",
			"boast_reject_flag", "spoint_reject_flag", "picture_reject_flag", "sex", "exp", "mcc", "rankhonorIndex", "guildSeq", "guildName",
			"guildCoopGrade", "detail_info_type", "friend_search_flag", "tournament1stCount", "tournament2ndCount", "tournament4thCount",
			"tournament8thCount", "guildJoinTime" },
		[typeof(P_GC_USER_MISSION_LIST)] = new[] { "missionInfo", "nextMissionType", "nextMissionSeq:4", "" },
		[typeof(P_GC_UPDATE_GAME_RECORD_INFO)] = new[] { "thisWeekKeyName", "lastWeekKeyName", "thisWeekKeyName_asset", "lastWeekKeyName_asset",
			"thisWeekKeyName_ladder", "lastWeekKeyName_ladder", "nextWeekRankTime", "gameRecord" },
		[typeof(USER_ITEM_GOODS)] = new[] { "seq", "iteminfo_ID", "grade", "exp", "limittime", "trialtime", "trial_IteminfoID:4", "locked",
			"transcend_grade", "transcend_ability" },
		[typeof(USER_EQUIP_ITEM_SKILL_LIST_DECK)] = new[] { "index", "seq_list" },
		[typeof(USER_GUILD_INFO)] = new[] { "op_rankname", "guild_point", "op_reward", "guildPlayCount", "chargePlayTime", "guildgameAbsenceTime", "guildSkinID" },
		[typeof(USER_MALL_INFO)] = new[] { "seq", "mallSeq", "buyCount", "rewardedIDs", "limitTime" },
		[typeof(P_GC_INGAME_CHAT)] = new[] { "isSameTeam", "chat", "loopType" },
		[typeof(P_GC_UPDATE_USER_MISSION)] = new[] { "userMissionInfo", "optionValue" },
		[typeof(P_GC_INSERT_USER_MISSION)] = new[] { "userMissionInfo", "optionValue" },
		[typeof(USER_MISSION_INFO)] = new[] { "mission_type", "mission_seq", "cval", "rval", "begin_time" },
		[typeof(P_GC_USER_POPUPSTORE_LIST)] = new[] { "popupstoreInfos", "count" },
		[typeof(USER_MAKE_ITEM_INFO)] = new[] { "seq", "mission_index", "endtime", "success_value", "order_index" },
		[typeof(USER_MISSION_COMPLETE_ITEM_INFO)] = new[] { "seq", "mission_index", "endtime", "success_value" },
		[typeof(USER_BUFF_INFO)] = new[] { "_buffType", "_buffValue", "_buffTriggerPlayerId", "_remainTurnCount", "_causeType", "_causeID", "_additionalData" },
		[typeof(DEVICE_ENVIRONMENT)] = new[] { "mcc", "platform", "build_version", "marketID", "dradevoTrackerID", "dradevoTrackerADID", "deviceModel",
			"os", "os_version", "deviceName", "ip", "udid", "accumLatency", "pingCount", "langType" },
		// The fever items follow as a blob of dataSize bytes; none is held, so the counts are all.
		[typeof(P_GC_SKILLMIX_FEVER_INFO)] = new[] { "dataCount", "dataSize" },
		// The observer login writes its replay flag after the token.
		[typeof(P_CO_LOGIN)] = new[] { "version_CO", "version_OC", "accountSeq", "checkSum", "authdata", "startReplayFromBeginning" },
		// A watcher's line carries the nickname before the text.
		[typeof(P_OC_CHAT)] = new[] { "chatSize", "accountSeq", "vipGrade", "sex", "nickName", "chatData" },
		// The create-guild request writes its name before its country.
		[typeof(P_CG_CREATE_GUILD)] = new[] { "guildName", "mcc" },
		[typeof(P_GC_BUY_GUILD_SHOP)] = new[] { "guildShopType", "userItemInfo", "userGuildShop", "guildShopNormalID", "userMailInfo" },
		[typeof(P_GC_BUY_MILEAGE_MALL)] = new[] { "mallSeq", "productID", "walletInfo", "userMailInfo", "userMallInfo", "rewardID" },
		[typeof(P_GC_USER_GUILD_MISSION_LIST)] = new[] { "missionInfo", "nextMissionSeq" },
		[typeof(P_GC_STORYMODE_GAME_START)] = new[] { "result", "userInfo", "equipInfo", "playInfo", "gameRecordInfo", "startMoney", "gameMoney", "multiplyValue" },
		[typeof(ROOM_INFO)] = new[] { "mapID", "nowUserCount", "maxUserCount", "state", "playType", "dayBuffIndex", "daySkillSettingIndex",
			"htGleaningBonus", "htGoldBonus", "htLPBonus", "htEXPBonus", "htGuildPointBonus", "htDropSettingID", "gameServerID", "roomID",
			"roomStartTime", "roomGameStart", "roomGameMoney" },
		[typeof(P_GC_USE_TUTORIAL)] = new[] { "tutorialIndex", "state", "userItemInfo_character", "userItemInfo_dice", "userItemInfo_skill",
			"userItemInfo_goods", "createResult", "userItemInfo_other" },
		[typeof(P_CG_USE_MAKE_ITEM)] = new[] { "index", "orderIndex", "info" },
		[typeof(P_GC_DAY_BUFF_EVENT)] = new[] { "dayBuffIndex", "limitTime", "sysBuffInfo", "sysBuff_StartTime", "sysBuff_EndTime", "daySkillSetting" },
		[typeof(P_CG_ENCHANT_CHARACTER)] = new[] { "userItemSeq", "seq_count:4", "seq_list#seq_count" },
		[typeof(P_CG_EQUIP_USER_GOODS)] = new[] { "userItemSeq#4" },
		[typeof(P_GC_ENCHANT_CHARACTER)] = new[] { "userItemInfo", "walletInfo", "titleID", "enchantType", "seq_count", "seq_list#seq_count" },
		[typeof(P_GC_RESELL_CHARACTER)] = new[] { "userItemSeq", "walletInfo", "titleID" },
		[typeof(P_GC_SMELT_CHARACTER_MATERIAL)] = new[] { "userItemInfo", "materialSeq" },
		[typeof(P_GC_SKILLMIX_MILEAGE_REWARD)] = new[] { "rewardMailInfo", "walletInfo" },
		[typeof(P_GC_ENCHANT_GOODS)] = new[] { "userItemInfo", "seq_list", "walletInfo", "enchantType" },
		[typeof(P_GC_TRANSCEND_GOODS)] = new[] { "userItemInfo", "seq_list", "walletInfo", "success", "advanceEnchant", "beforeGrade" },
		// The tournament's and the league's own orders.
		[typeof(P_GC_TOURNAMENT_INFO)] = new[] { "tournamentID", "maxPlayerCount", "maxStageCount", "state", "stage", "mapID", "sName", "sDescription", "sRule",
			"timestampForRegistrationBegin", "timestampForRegistrationEnd", "timestampForDoingMatchBegin", "timestampForDoingMatchEnd",
			"timestampForShowResultBegin", "timestampForShowResultEnd", "timestampForStageBegin", "timeForWaiting", "timestampForStageEnd", "rewards", "mcc" },
		[typeof(P_GC_TOURNAMENT_MATCHTABLE_IN_GROUP)] = new[] { "group", "players", "playernumInGroup", "beginStage" },
		[typeof(P_GC_TOURNAMENT_WINNER)] = new[] { "accountSeq", "nickName", "mcc", "guildSeq", "guildName", "equiped_char_ID" },
		[typeof(P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP)] = new[] { "rankLadderGroup", "rankLadderGroupIndex", "group", "players", "playernumInGroup", "beginStage" },
		[typeof(P_GC_LEAGUE_TOURNAMENT_RANK_LADDER_INFO)] = new[] { "rankLadderGroup" },
		[typeof(P_GC_TOURNAMENT_NOTICE_WINNER)] = new[] { "accountSeq", "nickName", "guildSeq", "guildName" },
		[typeof(P_GC_LEAGUE_TOURNAMENT_NOTICE_WINNER)] = new[] { "accountSeq", "nickName", "guildSeq", "guildName" },
		// A room's join writes its start items before the guild coin and level, and the ticket last.
		[typeof(P_CG_JOIN_HOST)] = new[] { "pt", "mapID", "hostGS", "hostID", "slot", "itemInfoID", "userItemSeq_instance", "guildCoinSeq", "guildLevel",
			"guildItemBuyID", "guildItemUseSeq", "userItemSeq_ticket" },
		[typeof(P_CG_EQUIP_CHARACTER_TITLE)] = new[] { "titleID:4" },
		[typeof(P_GC_MINI_BATTLE_RESULT)] = new[] { "resultList", "selectResult" },
		[typeof(P_GC_MOVE_MONEY_SIMULTANEOUSLY)] = new[] { "fromIdList", "toIdList", "amountList", "causeType" },
		[typeof(P_GC_SELECT_BLOCK)] = new[] { "_ownerType", "_selectType", "_blockType", "_excludeBlockList", "_causeId" },
		[typeof(P_GC_SHARED_STATUS)] = new[] { "status", "loopType" },
		[typeof(P_GC_USE_ADVERTISING)] = new[] { "advertisingType", "minRateGoodsId", "lowestGoodsId", "userAdvertisingInfo", "userItemInfo_character",
			"userItemInfo_skill", "userItemInfo_goods" },
		[typeof(P_GC_USE_VIP_PRIVILEGE)] = new[] { "vipPrivilegeType", "minRateGoodsId", "lowestGoodsId", "privilegeInfo", "userItemInfo_Character",
			"userItemInfo_Skill", "userItemInfo_goods" },
	};

	/// <summary>
	/// Bytes that the client reads after a packet's fields, made from the packet (a map it cannot lay out).
	/// </summary>
	public static readonly Dictionary<Type, Func<object, byte[]>> Tails = new Dictionary<Type, Func<object, byte[]>>();

	static readonly Dictionary<Type, object> Fresh = new Dictionary<Type, object>();

	/// <summary>
	/// The packet type enums of each socket: game (CG/GC), chat (CH/HC) and observer (CO/OC).
	/// </summary>
	static readonly Type[] Kinds = { typeof(Packet_GC.PACKET_GC), typeof(Packet_CG.PACKET_CG), typeof(Packet_HC.PACKET_HC),
		typeof(Packet_CH.PACKET_CH), typeof(Packet_OC.PACKET_OC), typeof(Packet_CO.PACKET_CO) };

	public static int TypeId(Type packetType)
	{
		string name = packetType.Name.Substring(2);
		Type kind = Kinds.First(k => k.Name.EndsWith(name.Substring(0, 2)));
		return Convert.ToInt32(Enum.Parse(kind, name));
	}

	public static string TypeName(int type) => Kinds.Select(k => Enum.IsDefined(k, type) ? Enum.GetName(k, type) : null).FirstOrDefault(n => n != null) ?? type.ToString();

	public static byte[] Write(object packet)
	{
		var stream = new MemoryStream();
		var writer = new BinaryWriter(stream);
		packet.GetType().GetField("type").SetValue(packet, TypeId(packet.GetType()));
		WriteObject(writer, packet);
		if (Tails.TryGetValue(packet.GetType(), out var tail))
			writer.Write(tail(packet));
		packet.GetType().GetField("size").SetValue(packet, (int)stream.Length);
		stream.Position = 0;
		writer.Write((int)stream.Length);
		return stream.ToArray();
	}

	public static T Read<T>(byte[] frame) where T : new()
	{
		var reader = new BinaryReader(new MemoryStream(frame));
		var packet = (T)ReadObject(reader, typeof(T), new T());
		// A frame longer or shorter than the fields read is a layout fault.
		if (reader.BaseStream.Position != frame.Length)
			Server.Log("layout: " + typeof(T).Name + " reads " + reader.BaseStream.Position + " of " + frame.Length + " bytes");
		return packet;
	}

	static IEnumerable<(FieldInfo field, string name, int width, string count)> Layout(Type type)
	{
		var chain = new List<Type>();
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			chain.Insert(0, t);
		foreach (Type t in chain)
		{
			var fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(f => !f.IsInitOnly && !f.IsLiteral);
			if (!Orders.TryGetValue(t, out string[] order))
			{
				foreach (FieldInfo f in fields)
					yield return (f, f.Name, 0, null);
				continue;
			}
			foreach (string entry in order)
			{
				string[] parts = entry.Split(':', '#');
				int width = entry.Contains(':') ? int.Parse(parts[1]) : 0;
				// An empty entry stands for padding bytes of the width of the number before it.
				yield return (parts[0] == "" ? null : t.GetField(parts[0]), parts[0], width, entry.Contains('#') ? parts[1] : null);
			}
		}
	}

	static object FreshOf(Type type)
	{
		lock (Fresh)
			return Fresh.TryGetValue(type, out object fresh) ? fresh : Fresh[type] = NewFresh(type);
	}

	static object NewFresh(Type type)
	{
		object fresh = Activator.CreateInstance(type);
		// Some records make their arrays only in Decoding: reading zeros gives them their lengths.
		MethodInfo decoding = type.GetMethod("Decoding", new[] { typeof(byte[]), typeof(int) });
		try
		{
			decoding?.Invoke(fresh, new object[] { new byte[1 << 16], 0 });
		}
		catch (TargetInvocationException)
		{
		}
		return fresh;
	}

	static void WriteObject(BinaryWriter writer, object value)
	{
		object fresh = FreshOf(value.GetType());
		int lastPad = 0;
		foreach (var (field, name, width, count) in Layout(value.GetType()))
		{
			if (field == null)
			{
				writer.Write(new byte[lastPad]);
				continue;
			}
			lastPad = width > 0 ? Width(field.FieldType) - width : 0;
			WriteValue(writer, field.FieldType, field.GetValue(value), Length(value, count) ?? field.GetValue(fresh), width);
		}
	}

	/// <summary>
	/// An array of the length that an "x#n" entry gives, to stand for the fresh one; null without one.
	/// </summary>
	static Array Length(object target, string count)
	{
		if (count == null)
			return null;
		int length = int.TryParse(count, out int n) ? n : Convert.ToInt32(target.GetType().GetField(count).GetValue(target));
		return new object[length];
	}

	static int Width(Type type) => type == typeof(bool) ? 1 : System.Runtime.InteropServices.Marshal.SizeOf(type.IsEnum ? Enum.GetUnderlyingType(type) : type);

	static void WriteValue(BinaryWriter writer, Type type, object value, object fresh, int width)
	{
		if (type.IsEnum)
			type = Enum.GetUnderlyingType(type);
		if (type.IsPrimitive)
		{
			byte[] bytes = Bytes(type, value ?? Activator.CreateInstance(type));
			writer.Write(bytes, 0, width > 0 ? width : bytes.Length);
		}
		else if (type.IsArray)
		{
			// A grid [a, b] goes row by row, as the client's nested loops write and read it.
			object[] items = ((Array)value)?.Cast<object>().ToArray() ?? new object[0];
			object[] freshItems = (fresh as Array)?.Cast<object>().ToArray();
			// An array that a fresh instance holds empty (or not at all) is as long as it is.
			int length = freshItems != null && freshItems.Length > 0 ? freshItems.Length : items.Length;
			Type element = type.GetElementType();
			for (int i = 0; i < length; i++)
				WriteValue(writer, element, i < items.Length ? items[i] : null, freshItems != null && i < freshItems.Length ? freshItems[i] : null, 0);
		}
		else if (typeof(IList).IsAssignableFrom(type))
		{
			Type element = type.GetGenericArguments()[0];
			foreach (object item in (IList)value ?? new object[0])
				WriteValue(writer, element, item, null, 0);
		}
		else if (type.IsClass && !typeof(IDictionary).IsAssignableFrom(type) && type != typeof(string))
			WriteObject(writer, value ?? Activator.CreateInstance(type));
		else
			throw new NotSupportedException("no wire layout for " + type);
	}

	static byte[] Bytes(Type type, object value)
	{
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Boolean: return new[] { (byte)((bool)value ? 1 : 0) };
			case TypeCode.Byte: return new[] { Convert.ToByte(value) };
			case TypeCode.SByte: return new[] { unchecked((byte)Convert.ToSByte(value)) };
			case TypeCode.Int16: return BitConverter.GetBytes(Convert.ToInt16(value));
			case TypeCode.UInt16: return BitConverter.GetBytes(Convert.ToUInt16(value));
			case TypeCode.Int32: return BitConverter.GetBytes(Convert.ToInt32(value));
			case TypeCode.UInt32: return BitConverter.GetBytes(Convert.ToUInt32(value));
			case TypeCode.Int64: return BitConverter.GetBytes(Convert.ToInt64(value));
			case TypeCode.UInt64: return BitConverter.GetBytes(Convert.ToUInt64(value));
			case TypeCode.Single: return BitConverter.GetBytes(Convert.ToSingle(value));
			case TypeCode.Double: return BitConverter.GetBytes(Convert.ToDouble(value));
			case TypeCode.Char: return BitConverter.GetBytes((char)value);
		}
		throw new NotSupportedException("no wire layout for " + type);
	}

	static object ReadObject(BinaryReader reader, Type type, object target)
	{
		object fresh = FreshOf(type);
		int lastPad = 0;
		foreach (var (field, name, width, count) in Layout(type))
		{
			if (field == null)
			{
				reader.ReadBytes(lastPad);
				continue;
			}
			lastPad = width > 0 ? Width(field.FieldType) - width : 0;
			field.SetValue(target, ReadValue(reader, field.FieldType, Length(target, count) ?? field.GetValue(fresh), width));
		}
		return target;
	}

	static object ReadValue(BinaryReader reader, Type type, object fresh, int width)
	{
		Type plain = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
		if (plain.IsPrimitive)
		{
			byte[] bytes = new byte[Width(plain)];
			reader.Read(bytes, 0, width > 0 ? width : bytes.Length);
			object number = FromBytes(plain, bytes);
			return type.IsEnum ? Enum.ToObject(type, number) : number;
		}
		if (type.IsArray)
		{
			Type element = type.GetElementType();
			var shape = (Array)fresh;
			// An array that a fresh instance holds empty (or not at all) is the variable tail of the frame (chat text).
			int[] lengths = shape != null && shape.Length > 0 ? Enumerable.Range(0, shape.Rank).Select(shape.GetLength).ToArray()
				: new[] { element.IsPrimitive ? (int)(reader.BaseStream.Length - reader.BaseStream.Position) / Width(element) : 0 };
			var array = Array.CreateInstance(element, lengths);
			object[] freshItems = shape?.Cast<object>().ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				var at = new int[lengths.Length];
				for (int d = lengths.Length - 1, rest = i; d >= 0; rest /= lengths[d], d--)
					at[d] = rest % lengths[d];
				array.SetValue(ReadValue(reader, element, freshItems != null && i < freshItems.Length ? freshItems[i] : null, 0), at);
			}
			return array;
		}
		if (type.IsClass && !typeof(IEnumerable).IsAssignableFrom(type))
			return ReadObject(reader, type, Activator.CreateInstance(type));
		throw new NotSupportedException("no wire layout for " + type);
	}

	static object FromBytes(Type type, byte[] b)
	{
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Boolean: return b[0] != 0;
			case TypeCode.Byte: return b[0];
			case TypeCode.SByte: return unchecked((sbyte)b[0]);
			case TypeCode.Int16: return BitConverter.ToInt16(b, 0);
			case TypeCode.UInt16: return BitConverter.ToUInt16(b, 0);
			case TypeCode.Int32: return BitConverter.ToInt32(b, 0);
			case TypeCode.UInt32: return BitConverter.ToUInt32(b, 0);
			case TypeCode.Int64: return BitConverter.ToInt64(b, 0);
			case TypeCode.UInt64: return BitConverter.ToUInt64(b, 0);
			case TypeCode.Single: return BitConverter.ToSingle(b, 0);
			case TypeCode.Double: return BitConverter.ToDouble(b, 0);
			case TypeCode.Char: return BitConverter.ToChar(b, 0);
		}
		throw new NotSupportedException("no wire layout for " + type);
	}

	public static string Text(byte[] bytes) => Utility.ByteToString(bytes);

	public static byte[] Text(string text, int length) => Utility.StringToByte(text ?? "", -1, length);
}
