/*
 * Unity property attribute that carries a type and a label, both set in the constructor and
 * read-only afterward.
 */
using System;
using UnityEngine;

namespace OBDAVIA
{
	/// <summary>
	/// StreamingAssets 주소 변경용.
	/// </summary>
	public class StreamingAssetsLinkAttribute : PropertyAttribute
	{
		public StreamingAssetsLinkAttribute(Type a_type, string a_label)
		{
			this.LinkType = a_type;
			this.Label = a_label;
		}

		public Type LinkType
		{
			get;
			private set;
		}

		public string Label
		{
			get;
			private set;
		}
	}
}
