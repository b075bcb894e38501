// Stand-in for the publisher's platform SDK (not its code): DradevoException, the error the SDK hands
// to callbacks (global namespace: the game names it without `using Welmeza`). Built from an error
// code and message, or from the platform's error JSON ({"error":{"errorCode":..,"errorType":..}}
// or the inner error object).
using System;
using SimpleJSON;

public class DradevoException : Exception
{
	private int m_ErrorCode;
	private string m_ErrorMessage;

	public DradevoException(int errorCode, string errorMessage) : base(errorMessage)
	{
		m_ErrorCode = errorCode;
		m_ErrorMessage = errorMessage;
	}

	public DradevoException(string errorJson) : base(errorJson)
	{
		m_ErrorMessage = errorJson;
		JSONNode root = JSON.Parse(errorJson);
		if (root == null)
		{
			return;
		}
		JSONNode error = root["error"] != null ? root["error"] : root;
		m_ErrorCode = error["errorCode"].AsInt;
		if (error["errorType"] != null)
		{
			m_ErrorMessage = error["errorType"].Value;
		}
	}

	public int getErrorCode()
	{
		return m_ErrorCode;
	}

	public string getErrorMessage()
	{
		return m_ErrorMessage;
	}

	public override string ToString()
	{
		return string.Format("DradevoException({0}): {1}", m_ErrorCode, m_ErrorMessage);
	}
}
