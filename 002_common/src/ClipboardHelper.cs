/*
 * Reads and writes Unity's clipboard through reflection on the non-public static
 * GUIUtility.systemCopyBuffer property. The PropertyInfo is looked up once and cached in a static
 * field, and the clipBoard getter and setter both use it.
 */
using UnityEngine;
using System;
using System.Reflection;

public class ClipboardHelper
{
	private static PropertyInfo m_systemCopyBufferProperty = null;
	/// <summary>
	/// Throws on first use when the property cannot be found, so every later clipboard access fails
	/// the same way.
	/// </summary>
	private static PropertyInfo GetSystemCopyBufferProperty()
	{
		if( m_systemCopyBufferProperty == null )
		{
			var T = typeof(GUIUtility);
			m_systemCopyBufferProperty = T.GetProperty( "systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic );
			if( m_systemCopyBufferProperty == null )
				throw new Exception( "Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed" );
		}
		return m_systemCopyBufferProperty;
	}

	public static string clipBoard
	{
		get {
			var P = GetSystemCopyBufferProperty();
			var res = (string) P.GetValue(null, null);
			return res;
		}
		set
		{
			var P = GetSystemCopyBufferProperty();
			P.SetValue( null, value, null );
		}
	}
}
