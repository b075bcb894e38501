/*
 * Holds serialized string key/value pairs on a GameObject. Lookups return the first pair whose key
 * matches, as a string, int or float. A null or empty array, or a missing key, gives an empty
 * string or 0, and an unparsable number also gives 0. Set replaces the whole array with a single
 * pair.
 */
using System;

public class KeyValueData : UnityEngine.MonoBehaviour
{	
	[Serializable]
	public struct KV
	{
		public string key;
		public string value;
	}

	public KV[] _KV;

	public void Set(string key, string value)
	{
		_KV = new KV[1];
		_KV[0].key = key;
		_KV[0].value = value;
	}
	public string Value(string key)
	{
		if(_KV == null || _KV.Length  ==0)
		{
			return string.Empty;
		}
		
		var idx = Array.FindIndex( _KV, x => x.key == key );
		
		if(idx == -1)
		{
			return string.Empty;
		}
		return _KV[idx].value;
	}
	
	public int AsInt(string key)
	{
		if(_KV == null || _KV.Length  ==0)
		{
			return 0;
		}
		
		var idx = Array.FindIndex( _KV, x => x.key == key );

		if(idx == -1)
		{
			return 0;
		}

		int v;

		int.TryParse(_KV[idx].value,out v);

		return v;
	}
	
	public float AsFloat(string key)
	{
		if(_KV == null || _KV.Length  ==0)
		{
			return 0;
		}
		
		var idx = Array.FindIndex( _KV, x => x.key == key );
		if(idx == -1)
		{
			return 0;
		}
		
		float v;
		
		float.TryParse(_KV[idx].value,out v);
		
		return v;
	}
	
}
