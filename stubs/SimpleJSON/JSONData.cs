// Stand-in for the SimpleJSON library (not its code): JSONData, a string, number, true/false or
// null value. Value gives its text; ToString gives it as JSON (strings quoted).
using System.Globalization;

namespace SimpleJSON
{
	public class JSONData : JSONNode
	{
		private string m_Data;
		private bool m_IsString;

		public JSONData(string aData)
		{
			m_Data = aData;
			m_IsString = true;
		}

		public JSONData(int aData)
		{
			m_Data = aData.ToString(CultureInfo.InvariantCulture);
		}

		public JSONData(long aData)
		{
			m_Data = aData.ToString(CultureInfo.InvariantCulture);
		}

		public JSONData(float aData)
		{
			m_Data = aData.ToString("R", CultureInfo.InvariantCulture);
		}

		public JSONData(double aData)
		{
			m_Data = aData.ToString("R", CultureInfo.InvariantCulture);
		}

		public JSONData(bool aData)
		{
			m_Data = aData ? "true" : "false";
		}

		/// <summary>
		/// A bare literal as read from JSON text (number, true, false, null): written back unquoted.
		/// </summary>
		internal static JSONData CreateLiteral(string aText)
		{
			JSONData d = new JSONData(aText);
			d.m_IsString = false;
			return d;
		}

		internal static JSONData CreateNull()
		{
			return CreateLiteral("null");
		}

		public override string Value
		{
			get { return m_Data; }
			set
			{
				m_Data = value;
				m_IsString = true;
			}
		}

		internal override void WriteTo(System.Text.StringBuilder sb)
		{
			if (m_IsString)
			{
				WriteString(sb, m_Data);
			}
			else
			{
				sb.Append(m_Data);
			}
		}
	}
}
