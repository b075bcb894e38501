// Stand-in for the SimpleJSON library (not its code): JSONArray, an ordered list of nodes.
// Reading past the end gives a missing node; writing to it appends.
using System.Collections;
using System.Collections.Generic;

namespace SimpleJSON
{
	public class JSONArray : JSONNode
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_List.Count)
				{
					return new JSONMissing(this, aIndex);
				}
				return m_List[aIndex];
			}
			set
			{
				if (aIndex < 0 || aIndex >= m_List.Count)
				{
					Add(value);
				}
				else
				{
					m_List[aIndex] = value ?? JSONData.CreateNull();
				}
			}
		}

		public override JSONNode this[string aKey]
		{
			get { return new JSONMissing(this, aKey); }
			set { Add(value); }
		}

		public override int Count
		{
			get { return m_List.Count; }
		}

		/// <summary>
		/// The key is not used: the item is appended.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			m_List.Add(aItem ?? JSONData.CreateNull());
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count)
			{
				return null;
			}
			JSONNode tmp = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return tmp;
		}

		public override IEnumerable<JSONNode> Children
		{
			get { return m_List.ToArray(); }
		}

		public override IEnumerator GetEnumerator()
		{
			return m_List.GetEnumerator();
		}

		internal override void WriteTo(System.Text.StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < m_List.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				m_List[i].WriteTo(sb);
			}
			sb.Append(']');
		}
	}
}
