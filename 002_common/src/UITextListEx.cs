using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A scrolling text list in the NGUI manner, for the chat windows: lines are added at the bottom,
/// the oldest are dropped past paragraphHistory, and the label shows them all. scrollValue 0 is
/// the bottom (newest lines), 1 the top.
/// </summary>
public class UITextListEx : MonoBehaviour
{
	public UILabel textLabel;
	public int paragraphHistory = 100;

	private List<string> _lstParagraph = new List<string>();
	private float _scrollValue = 0f;

	public float scrollValue
	{
		get { return _scrollValue; }
		set { _scrollValue = Mathf.Clamp01(value); }
	}

	public void Add(string text)
	{
		if (text == null)
			return;

		_lstParagraph.Add(text);
		while (_lstParagraph.Count > paragraphHistory)
			_lstParagraph.RemoveAt(0);

		UpdateLabel();
	}

	public void Clear()
	{
		_lstParagraph.Clear();
		_scrollValue = 0f;
		UpdateLabel();
	}

	/// <summary>
	/// Every line held, oldest first, one per line.
	/// </summary>
	public string GetAllText()
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < _lstParagraph.Count; ++i)
		{
			if (i > 0)
				sb.Append('\n');
			sb.Append(_lstParagraph[i]);
		}
		return sb.ToString();
	}

	private void UpdateLabel()
	{
		if (textLabel == null)
			textLabel = GetComponent<UILabel>();

		if (textLabel != null)
			textLabel.text = GetAllText();
	}
}
