/// <summary>
/// Identifies a mission by its type and sequence. Two keys with the same pair are equal, so it can
/// key the mission dictionaries.
/// </summary>
public class MissionPrimaryKey
{
	public Define.USER_MISSION_TYPE type;
	public long seq;

	public MissionPrimaryKey(Define.USER_MISSION_TYPE type, long seq)
	{
		this.type = type;
		this.seq = seq;
	}

	/// <summary>
	/// Orders by type, then by sequence.
	/// </summary>
	public int CompareTo(MissionPrimaryKey other)
	{
		if (other == null)
			return 1;

		int result = type.CompareTo(other.type);
		if (result != 0)
			return result;

		return seq.CompareTo(other.seq);
	}

	public override bool Equals(object obj)
	{
		MissionPrimaryKey other = obj as MissionPrimaryKey;
		if (other == null)
			return false;

		return type == other.type && seq == other.seq;
	}

	public override int GetHashCode()
	{
		return ((int)type * 397) ^ seq.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("{0}:{1}", type, seq);
	}
}
