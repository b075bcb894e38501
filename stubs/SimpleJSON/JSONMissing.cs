// Stand-in for the SimpleJSON library (not its code): the node read for a key or index that is
// not there. It equals null and reads as empty (Value "", AsInt 0, Count 0, an empty AsArray). Adding
// to it or setting a key or index on it makes it a real object or array in its parent.
namespace SimpleJSON
{
	internal class JSONMissing : JSONNode
	{
		private JSONNode m_Parent;
		private string m_Key;
		private int m_Index;
		private JSONNode m_Created;

		public JSONMissing(JSONNode aParent, string aKey)
		{
			m_Parent = aParent;
			m_Key = aKey;
			m_Index = -1;
		}

		public JSONMissing(JSONNode aParent, int aIndex)
		{
			m_Parent = aParent;
			m_Index = aIndex;
		}

		internal override bool IsMissing
		{
			get { return m_Created == null; }
		}

		private JSONNode Create(JSONNode aNew)
		{
			if (m_Created == null)
			{
				m_Created = aNew;
				if (m_Key != null)
				{
					m_Parent[m_Key] = aNew;
				}
				else
				{
					m_Parent[m_Index] = aNew;
				}
			}
			return m_Created;
		}

		public override JSONNode this[string aKey]
		{
			get
			{
				if (m_Created != null)
				{
					return m_Created[aKey];
				}
				return new JSONMissing(this, aKey);
			}
			set { Create(new JSONClass())[aKey] = value; }
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (m_Created != null)
				{
					return m_Created[aIndex];
				}
				return new JSONMissing(this, aIndex);
			}
			set { Create(new JSONArray())[aIndex] = value; }
		}

		public override string Value
		{
			get { return m_Created != null ? m_Created.Value : string.Empty; }
			set { }
		}

		public override int Count
		{
			get { return m_Created != null ? m_Created.Count : 0; }
		}

		/// <summary>
		/// With a key it becomes an object, without one an array.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			if (aKey != null)
			{
				Create(new JSONClass()).Add(aKey, aItem);
			}
			else
			{
				Create(new JSONArray()).Add(aKey, aItem);
			}
		}

		/// <summary>
		/// An empty array that is not added to the parent, so a loop over a missing list does
		/// nothing.
		/// </summary>
		public override JSONArray AsArray
		{
			get { return m_Created != null ? m_Created.AsArray : new JSONArray(); }
		}

		public override JSONClass AsObject
		{
			get { return m_Created != null ? m_Created.AsObject : new JSONClass(); }
		}

		public override System.Collections.IEnumerator GetEnumerator()
		{
			return m_Created != null ? m_Created.GetEnumerator() : base.GetEnumerator();
		}

		public override string ToString()
		{
			return m_Created != null ? m_Created.ToString() : string.Empty;
		}

		internal override void WriteTo(System.Text.StringBuilder sb)
		{
			if (m_Created != null)
			{
				m_Created.WriteTo(sb);
			}
			else
			{
				sb.Append("null");
			}
		}
	}
}
