using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using GodLib;

/// <summary>
/// 필터링 시스템. 문자열 리스트를 로드하여 입력된 문자열에서 해당 단어를 필터링하고, 치환 및 리턴합니다.
/// 기존 구조에서 필터 단어 중에 대문자인 것과 소문자인 단어를 추가하면 대문자만  filtering 되는 것으로 수정.
/// </summary>
public class StringFilter
{
    private int _maxWord;

    private HashSet<string> _ChatbanList = new HashSet<string>();
    private HashSet<string> _NickbanList = new HashSet<string>();
    private Dictionary<int, string> _specialCharList = new Dictionary<int, string>();


    public StringFilter()
    {
    }


    /// <summary>
    /// 필터 리스트 Load.
    /// </summary>
    public void LoadBanList(string filterPath, bool isChat = true)
    {
        _maxWord = 0;
        foreach (string word in (isChat ? _NickbanList : _ChatbanList))
        {
            if (_maxWord < word.Length)
                _maxWord = word.Length;
        }

        HashSet<string> banList;
        if (isChat)
        {
            _ChatbanList = new HashSet<string>();
            banList = _ChatbanList;
        }
        else
        {
            _NickbanList = new HashSet<string>();
            banList = _NickbanList;
        }

        // 파일에서 문자열 단어를 읽어 리스트에 추가한다.
        TextAsset filter = ResourceManager.Load<TextAsset>(filterPath);
        if (filter == null)
            return;

        StringReader stringReader = new StringReader(filter.text);
        string readedLine = null;

        while ((readedLine = stringReader.ReadLine()) != null)
        {
            // Entries are stored lower-case with spaces removed, matching how the chat is lowered
            // and stripped of spaces before lookup.
            readedLine = readedLine.ToLower();
            readedLine = readedLine.Replace(" ", string.Empty);

            // Outside the China build, chat entries whose bytes in the default encoding come to
            // exactly two are skipped and never filtered.
            if (BuildSetting._isChina == false && isChat)
            {
                if (Encoding.Default.GetBytes(readedLine).Length == 2)
                {
                    continue;
                }
            }

            // 가장 긴 단어의 길이 계산.
            if (_maxWord < readedLine.Length)
                _maxWord = readedLine.Length;

            banList.Add(readedLine);
        }

        // 메모리 해제.
        stringReader.Close();
    }

    /// <summary>
    /// 특수 문자 Load.
    /// </summary>
    public void LoadSpecialCharacter(string filterPath)
    {
        int index = 0;
        TextAsset fileCharList = ResourceManager.Load<TextAsset>(filterPath);

		if(fileCharList != null){
			StringReader stringReader = new StringReader (fileCharList.text);
			string readedLine = null;

			while ((readedLine = stringReader.ReadLine ()) != null) {
				// Keys are line positions, so each line is stored once; a reload into the same
				// dictionary keeps the earlier entries for indices already present.
				if (!_specialCharList.ContainsKey (index)) {
					_specialCharList.Add (index, readedLine);
				}
				index++;
			}

			// 메모리 해제.
			stringReader.Close ();
		}
    }

    /// <summary>
    /// 전각을 반각으로 변환하는 함수. 
    /// </summary>
    private string FulltoHalf(string chat)
    {
        char[] charChat = chat.ToCharArray(0, chat.Length);

        for (int i = 0; i < chat.Length; i++)
        {
            if (charChat[i] > 65280 && charChat[i] <= 65374)
            {
                charChat[i] -= (char)65248;
            }
            else if (charChat[i] == 12288)
            {
                charChat[i] = ' ';
            }
        }
        return new string(charChat);
    }

    /// <summary>
    /// 채팅 전체를 필터링하고 리턴.
    /// </summary>
    public string FilteringEntireChat(ref string chat, bool isChat, bool replace)
    {
        string strReplacedString = string.Empty;

        Dictionary<int, string> listAllSpecials = new Dictionary<int, string>();
        Dictionary<int, string> listNumerals = new Dictionary<int, string>();
        Dictionary<int, string> listUpperAlphabet = new Dictionary<int, string>();

		//대문자 소문자 비교를 위해 전각 -> 반각 한번만 진행되도록 하여 우회.
		chat = FulltoHalf(chat);

		bool IsblockWord = false;

        // 특수 문자와 공백 찾아서 리스팅 하기.
        for (int i = 0; i < chat.Length; i++)
        {
            //스페셜 캐릭터에 포함되어 있는 character는 같이 일치.
            if (_specialCharList.ContainsValue(chat[i].ToString()))
            {
                listAllSpecials.Add(i, chat.Substring(i, 1));
            }
            //공백.
            else if (char.IsWhiteSpace(chat[i]))
            {
                listAllSpecials.Add(i, chat[i].ToString());
            }
        }

        //블락 단어가 포함 되면 return 
        if (isChat && IsblockWord)
        {
            return " ";
        }

        int length = chat.Length;

        // 특수 문자, 공백 제거
        for (int i = 0; i < length; i++)
        {
            if (listAllSpecials.ContainsKey(i))
            {
                // Replace drops every copy of that character, not just the one at i, so all
                // recorded specials are gone after this loop.
                chat = chat.Replace(listAllSpecials[i].ToString(), string.Empty);
            }
        }

        chat = chat.Trim('\u2006');

        int lenghtExceptSpecials = chat.Length;


        // Indices here are positions in the string with specials removed; the restore loop relies
        // on these positions.
        for (int i = 0; i < lenghtExceptSpecials; i++)
        {
            char indexChar = System.Convert.ToChar(chat.Substring(i, 1));
            int indexCharToInt = System.Convert.ToInt32(indexChar);

            //문자열이 숫자 이면 대문자 비교하지 않도록 리스팅하지 않음.
            if (indexCharToInt < 58 && indexCharToInt > 47)
            {
                continue;
            }
            //소문자일 경우 리스팅하지 않도록 condition 추가.
            else if (indexCharToInt >= 97 && indexCharToInt <= 122)
            {
                continue;
            }
            //대문자일 경우 리스팅하도록 condition 추가.
            else if (indexCharToInt >= 65 && indexCharToInt <= 90)
            {
                listUpperAlphabet.Add(i, indexChar.ToString());
            }
        }

        // 대문자 변경
        chat = chat.ToLower();

        //문자열 chat에서 한 줄 검사에 이용할 단어의 길이.
        int useLength = _maxWord;

        // maxWord가 chat의 길이보다 크다면 이용할 길이 = chat의 길이.
        if (_maxWord > chat.Length)
            useLength = chat.Length;

        // The first pass works on text that still has its digits, so a banned word that contains
        // digits can match before the digits are stripped.
        strReplacedString = FilteringWord(useLength, ref chat, isChat, replace);
        if (replace == false && strReplacedString.Equals(string.Empty) == false)
        {
            return strReplacedString;
        }

        //채팅 체크
        //숫자가 있다면 제거해서 체크 (ex. vi3adr → viadr)
        System.Collections.Hashtable _hashTable = new System.Collections.Hashtable();
        //숫자 확인
        for (int i = 0; i < 10; i++)
        {
            _hashTable.Add(i.ToString(), null);
        }

        //숫자 추출
        for (int i = 0; i < chat.Length; i++)
        {
            if (_hashTable.ContainsKey(chat.Substring(i, 1)))
            {
                listNumerals.Add(i, chat.Substring(i, 1));
            }

        }

        //숫자 제거
        int cahtLength = chat.Length;
        for (int i = 0; i < cahtLength; i++)
        {
            if (listNumerals.ContainsKey(i))
            {
                chat = chat.Replace(listNumerals[i].ToString(), string.Empty);
            }
        }

        // Only shrinks the window; useLength keeps its earlier value if the text without digits is
        // still long enough.
        if (_maxWord > chat.Length)
            useLength = chat.Length;

        strReplacedString = FilteringWord(useLength, ref chat, isChat, replace);
        if (replace == false && strReplacedString.Equals(string.Empty) == false)
        {
            return strReplacedString;
        }

        //숫자 다시 붙이기
        for (int i = 0; i < cahtLength; i++)
        {
            if (listNumerals.ContainsKey(i))
            {
                chat = chat.Insert(i, listNumerals[i].ToString());
            }
        }

        //대문자 다시 붙이기.
        StringBuilder replacedChat = new StringBuilder(chat);
        for (int i = 0; i < lenghtExceptSpecials; i++)
        {
            // Letters covered by '#' stay masked; the other recorded positions get their
            // upper-case letter back.
            if (listUpperAlphabet.ContainsKey(i) && chat.Substring(i, 1) != "#")
            {
                replacedChat.Remove(i, 1);
                replacedChat.Insert(i, listUpperAlphabet[i]);
            }
        }
        chat = replacedChat.ToString();

        //특수 문자, 공백 붙이기
        for (int i = 0; i < length; i++)
        {
            if (listAllSpecials.ContainsKey(i))
            {
                chat = chat.Insert(i, listAllSpecials[i].ToString());
            }
        }

        return strReplacedString;
    }

    /// <summary>
    /// 길이별로 금칙어를 검사.
    /// </summary>
    private string FilteringWord(int pUseLength, ref string pChat, bool isChat, bool replace)
    {
        string tmpCheckString = string.Empty;

        // 한 줄 검사, 문자열 chat을 작은 글씨로 변환하고 한 줄 검사를 한다.
        for (int eachLength = pUseLength; eachLength > 0; eachLength--)
        {
            // chat의 끝부분까지 검사한다.
            for (int i = 0; i < pChat.Length - eachLength + 1; i++)
            {
                if (replace == true)
                    ReplaceChatSharp(ref pChat, isChat, i, eachLength);
                else
                {
                    tmpCheckString = ReturnFirstBanWord(ref pChat, isChat, i, eachLength);

                    if (tmpCheckString.Equals(string.Empty) == false)
                        return tmpCheckString;
                }
            }
        }

        return string.Empty;
    }
    /// <summary>
    /// 채팅의 일부분이 금칙어일 경우 "#"으로 치환하고 다음 index로.
    /// </summary>
    private string ReplaceChatSharp(ref string pChat, bool isChat, int firstIndex, int lastIndex)
    {
        string tmpString = pChat.Substring(firstIndex, lastIndex);

        HashSet<string> banList;
        if (isChat)
            banList = _ChatbanList;
        else
            banList = _NickbanList;

        // 일치하는 문자열이 있으면 "#"으로 대치.
        if (banList.Contains(tmpString))
        {
            string replaceString = string.Empty;
            for (int i = 0; i < tmpString.Length; i++)
            {
                replaceString += "#";
            }
            // Replace masks every copy of the matched word in the text, not just the one at
            // firstIndex. The length stays the same, so the scan indices stay valid.
            pChat = pChat.Replace(tmpString, replaceString);
        }

        return pChat;
    }

    /// <summary>
    /// Returns the banned word at this window, or an empty string if the window is not on the list.
    /// </summary>
    private string ReturnFirstBanWord(ref string pChat, bool isChat, int firstIndex, int lastIndex)
    {
        string tmpString = pChat.Substring(firstIndex, lastIndex);

        HashSet<string> banList;
        if (isChat)
            banList = _ChatbanList;
        else
            banList = _NickbanList;

        if (banList.Contains(tmpString))
            return tmpString;

        return string.Empty;
    }
}
