// Stand-in for the SimpleJSON library (not its code): a JSON node tree written from the calls the
// game makes. JSONNode is the base of every node; a key or index that is not there reads as a
// "missing" node (== null, Value "", AsInt 0, an empty AsArray) that becomes real when written to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		public virtual JSONNode this[string aKey]
		{
			get { return new JSONMissing(this, aKey); }
			set { }
		}

		public virtual JSONNode this[int aIndex]
		{
			get { return new JSONMissing(this, aIndex); }
			set { }
		}

		public virtual string Value
		{
			get { return string.Empty; }
			set { }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		/// <summary>
		/// The line (from 1) of the parsed text where this node begins; 0 for a node made in code.
		/// </summary>
		public int Linecount { get; internal set; }

		public virtual void Add(string aKey, JSONNode aItem)
		{
		}

		public void Add(JSONNode aItem)
		{
			Add(null, aItem);
		}

		public virtual JSONNode Remove(string aKey)
		{
			return null;
		}

		public virtual JSONNode Remove(int aIndex)
		{
			return null;
		}

		public virtual IEnumerable<JSONNode> Children
		{
			get { yield break; }
		}

		/// <summary>
		/// Arrays give their items, objects give KeyValuePair&lt;string, JSONNode&gt; entries.
		/// </summary>
		public virtual IEnumerator GetEnumerator()
		{
			yield break;
		}

		public int AsInt
		{
			get
			{
				int v;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
				{
					return v;
				}
				return (int)AsDouble;
			}
		}

		public long AsLong
		{
			get
			{
				long v;
				if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
				{
					return v;
				}
				return (long)AsDouble;
			}
		}

		public double AsDouble
		{
			get
			{
				double v;
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
				{
					return v;
				}
				return 0.0;
			}
		}

		public float AsFloat
		{
			get { return (float)AsDouble; }
		}

		public bool AsBool
		{
			get
			{
				bool v;
				if (bool.TryParse(Value, out v))
				{
					return v;
				}
				return AsDouble != 0.0;
			}
		}

		public virtual JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public virtual JSONClass AsObject
		{
			get { return this as JSONClass; }
		}

		public static JSONNode Parse(string aJSON)
		{
			return JSONParser.Parse(aJSON);
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			WriteTo(sb);
			return sb.ToString();
		}

		internal abstract void WriteTo(System.Text.StringBuilder sb);

		/// <summary>
		/// True for a key or index that is not there.
		/// </summary>
		internal virtual bool IsMissing
		{
			get { return false; }
		}

		public static implicit operator JSONNode(string s)
		{
			return s == null ? JSONData.CreateNull() : new JSONData(s);
		}

		public static implicit operator string(JSONNode d)
		{
			return (d == null) ? null : d.Value;
		}

		public static implicit operator JSONNode(int n)
		{
			return new JSONData(n);
		}

		public static implicit operator JSONNode(long n)
		{
			return new JSONData(n);
		}

		public static implicit operator JSONNode(float n)
		{
			return new JSONData(n);
		}

		public static implicit operator JSONNode(double n)
		{
			return new JSONData(n);
		}

		public static implicit operator JSONNode(bool b)
		{
			return new JSONData(b);
		}

		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.IsMissing;
			bool bNull = ReferenceEquals(b, null) || (b is JSONNode && ((JSONNode)b).IsMissing);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal static void WriteString(System.Text.StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default:
					if (c < ' ')
					{
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						sb.Append(c);
					}
					break;
				}
			}
			sb.Append('"');
		}
	}
}
