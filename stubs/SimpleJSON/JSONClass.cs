// Stand-in for the SimpleJSON library (not its code): JSONClass, a JSON object. Keys keep the
// order they were added in; adding a key that is there replaces its value.
using System;
using System.Collections;
using System.Collections.Generic;

namespace SimpleJSON
{
	public class JSONClass : JSONNode
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
		private List<string> m_Keys = new List<string>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				if (aKey != null && m_Dict.TryGetValue(aKey, out node))
				{
					return node;
				}
				return new JSONMissing(this, aKey);
			}
			set { Add(aKey, value); }
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_Keys.Count)
				{
					return new JSONMissing(this, aIndex);
				}
				return m_Dict[m_Keys[aIndex]];
			}
			set
			{
				if (aIndex < 0 || aIndex >= m_Keys.Count)
				{
					Add(null, value);
				}
				else
				{
					m_Dict[m_Keys[aIndex]] = value ?? JSONData.CreateNull();
				}
			}
		}

		public override int Count
		{
			get { return m_Keys.Count; }
		}

		/// <summary>
		/// A null key gets a new unique key.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			if (aKey == null)
			{
				aKey = Guid.NewGuid().ToString();
			}
			if (!m_Dict.ContainsKey(aKey))
			{
				m_Keys.Add(aKey);
			}
			m_Dict[aKey] = aItem ?? JSONData.CreateNull();
		}

		public override JSONNode Remove(string aKey)
		{
			JSONNode node;
			if (aKey == null || !m_Dict.TryGetValue(aKey, out node))
			{
				return null;
			}
			m_Dict.Remove(aKey);
			m_Keys.Remove(aKey);
			return node;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Keys.Count)
			{
				return null;
			}
			return Remove(m_Keys[aIndex]);
		}

		public override IEnumerable<JSONNode> Children
		{
			get
			{
				List<JSONNode> list = new List<JSONNode>();
				foreach (string key in m_Keys)
				{
					list.Add(m_Dict[key]);
				}
				return list;
			}
		}

		public override IEnumerator GetEnumerator()
		{
			List<KeyValuePair<string, JSONNode>> list = new List<KeyValuePair<string, JSONNode>>();
			foreach (string key in m_Keys)
			{
				list.Add(new KeyValuePair<string, JSONNode>(key, m_Dict[key]));
			}
			return list.GetEnumerator();
		}

		internal override void WriteTo(System.Text.StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < m_Keys.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				WriteString(sb, m_Keys[i]);
				sb.Append(':');
				m_Dict[m_Keys[i]].WriteTo(sb);
			}
			sb.Append('}');
		}
	}
}
