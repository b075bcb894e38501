/*
 * Rewraps a UILabel's text so lines break only between words. Refresh rebuilds the text word by
 * word and measures it with NGUIText after each word. When the text grows wider than the width
 * captured in Awake, or grows taller, the space before the new word becomes a newline. Refresh
 * runs in Awake and again from the label's _cbTextChange callback.
 */
using GodLib;
using System.Text;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
[ExecuteInEditMode]
public class MojitoWordLine : MonoBehaviour
{
    private UILabel _label;

    private StringBuilder _sb = new StringBuilder();

    public bool _refresh;

    private int _width;

    private int _height;

    private void Awake()
    {
        util.Unused(this._refresh);
        this._label = base.GetComponent<UILabel>();
        // ResizeHeight and multiLine let the label grow downward as newlines are inserted.
        this._label.overflowMethod = UILabel.Overflow.ResizeHeight;
        this._label.multiLine = true;
        this._width = this._label.width;
        this._label._cbTextChange = delegate (string x)
        {
            this.Refresh();
        };
        this.Refresh();
    }

    private void Refresh()
    {
        this._sb.Length = 0;
        this._label.UpdateNGUIText();
        // Empty entries are dropped, so blank lines and runs of spaces collapse.
        string[] lines = this._label.text.Split(new string[]
        {
            "\n"
        }, System.StringSplitOptions.RemoveEmptyEntries);
        if (lines == null || lines.Length == 0)
        {
            return;
        }
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            string[] words = line.Split(new string[]
            {
                " "
            }, System.StringSplitOptions.RemoveEmptyEntries);
            if (words == null || words.Length == 0)
            {
                continue;
            }
            this._sb.Append(words[0]);
            Vector2 size = NGUIText.CalculatePrintedSize(this._sb.ToString());
            // The height of all text so far, earlier lines included, becomes the baseline that
            // later words on this line must not exceed.
            this._height = Mathf.RoundToInt(size.y);
            if (words.Length > 1)
            {
                for (int j = 1; j < words.Length; j++)
                {
                    this.AppendWord(words[j]);
                }
            }
            bool isLastLine = i == lines.Length - 1;
            if (!isLastLine)
            {
                this._sb.Append("\n");
            }
        }
        this._label.SetText(this._sb.ToString());
    }

    private void AppendWord(string word)
    {
        this._sb.Append(' ');
        this._sb.Append(word);
        Vector2 size = NGUIText.CalculatePrintedSize(this._sb.ToString());
        int height = Mathf.RoundToInt(size.y);
        if (size.x > (float)this._width || height > this._height)
        {
            // The space sits just before the word: for "ab cd" and the word "cd", the index is 5 -
            // 3 = 2.
            this._sb.Replace(' ', '\n', this._sb.Length - (word.Length + 1), 1);
            this._height = height;
        }
    }
}
