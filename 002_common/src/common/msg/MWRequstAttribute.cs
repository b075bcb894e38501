/*
 * Marker attribute with no data, allowed on classes, properties and fields; every request class in
 * c2sg and c2w carries it.
 */
using System;
using common.msg;

namespace common.msg
{
	//---------------------------------------------------------------------------
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
	public class MWRequstAttribute : System.Attribute
	{
		public MWRequstAttribute()
		{
		}
	}
}
