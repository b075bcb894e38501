/*
 * Holds the game's localized strings and builds display text from them. LoadData fills _dicStr
 * from length-prefixed binary string tables, reading a downloaded file in the documents folder if
 * there is one and resource assets otherwise, then loads chat and nickname ban lists into
 * _stringFilter. Every lookup goes through GetStringInfo, which falls back to the key itself, so
 * calls made before loading show raw keys instead of failing. The other methods build on
 * GetString, GetSpecialString and GetDisplayString to turn DataManager records into text: money
 * abbreviations, time spans, item names, icon paths, skill and goods descriptions and mail
 * headers. GetDisplayString writes into one static StringBuilder, so each returned string has to
 * be taken before the next call.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;
using GodLib;
using SimpleJSON;

public class StringManager
{
	/// <summary>
	/// A money amount split into digit groups for display. _A through _D hold the groups from the
	/// largest unit down, and _unitA through _unitD hold the suffix printed after each group. Only
	/// GetMoneyInfo fills it; English uses base-1000 groups, other languages base-10000 groups and
	/// leave _D at zero.
	/// </summary>
	public struct MoneyInfo
	{
		/// <summary>
		/// The amount as passed to GetMoneyInfo. GetStringFromMoney makes it non-negative first and
		/// prints it as is when every group is zero.
		/// </summary>
		public long		_Total;
		
		public int		_A;
		public int		_B;
		public int		_C;
		public int		_D;
		
		public string	_unitA;
		public string	_unitB;
		public string	_unitC;
		public string	_unitD;
	}

	/// <summary>
	/// Created on the first Instance() call and set back to null by OnApplicationQuit, so the next
	/// Instance() call then builds a new, empty manager.
	/// </summary>
	private static StringManager _instance = null;

	/// <summary>
	/// Scratch buffer for the static GetDisplayString, cleared at the start of each call. Its
	/// contents are overwritten by the next call.
	/// </summary>
	private static StringBuilder _sbDisplayString = new StringBuilder();

	/// <summary>
	/// Set only at the end of LoadData after both strings and filters are loaded. LoadData does
	/// nothing while it is true unless force is passed, and Clear resets it.
	/// </summary>
	private bool isLoad = false;
	
	/// <summary>
	/// Maps a string key to its text and optional font size. BinaryReaderToStringInfo adds a key
	/// only when it is absent, so for duplicate keys the first record read wins and load order
	/// decides precedence.
	/// </summary>
	public Dictionary<string, StringInfo> _dicStr = new Dictionary<string, StringInfo>();

    /// <summary>
    /// Filled by LoadFilter with ban lists and a special-character list. The filtering methods
    /// below pass text to it.
    /// </summary>
    public StringFilter _stringFilter = new StringFilter();

	public List<string> _lstReplace = new List<string>();

	/// <summary>
	/// Name of the folder under the documents path that LoadFromFile reads. If it is null or empty,
	/// LoadData skips the file attempt and reads resource assets only.
	/// </summary>
	public string _stringDataPath = "StringData";

	private Dictionary<string, Dictionary<string, StringInfo>> _mapEditorStringData = new Dictionary<string, Dictionary<string, StringInfo>>();

	public StringManager() { }

	/// <summary>
	/// Lazy singleton accessor with no locking: the first call creates the instance and later calls
	/// return the same object until _instance is cleared.
	/// </summary>
	public static StringManager Instance()
	{
		if (_instance == null)
		{
			_instance = new StringManager();
		}

		return _instance;
	}

	void OnApplicationQuit()
	{
		_instance = null;
	}

	/// <summary>
	/// Empties the string table and clears isLoad so the next LoadData reloads even without force.
	/// Filter lists in _stringFilter are left as they are.
	/// </summary>
	public void Clear()
	{
		isLoad = false;
		_dicStr.Clear();
	}

	/// <summary>
	/// Returns the whole text of a fixed text asset, or an empty string when ResourceManager
	/// reports that the path is absent.
	/// </summary>
	public string GetChinaStipullation() {
		string path = "Data/Client/Stipullation_China";
		if (false == ResourceManager.Has(path)) {
			return string.Empty;
		}

		var textAsset = ResourceManager.Load<TextAsset> (path);
		if (textAsset.Equals(null))
			return string.Empty;
		return textAsset.text;
	}

	/// <summary>
	/// Same pattern as GetChinaStipullation for a different fixed text asset: empty string when the
	/// resource is absent, the asset text otherwise.
	/// </summary>
	public string GetChinaCenterUC() {
		string path = "Data/Client/Center_China_UC";
		if (false == ResourceManager.Has(path)) {
			return string.Empty;
		}

		var textAsset = ResourceManager.Load<TextAsset> (path);
		if (textAsset.Equals(null))
			return string.Empty;
		return textAsset.text;
	}

    /// <summary>
    /// Fills _stringFilter with ban lists picked by build type. For each language considered it
    /// loads the chat list when one exists, and then the nickname list, for which LoadBanList gets
    /// false as its second argument. The special-character list is loaded last on every call.
    /// </summary>
    void LoadFilter(string strLanguageID)
    {
        // The loop below casts each index from 0 to langSize - 1 to LANGUAGE_TYPE, so it lines up
        // with the enum only while its values run consecutively from zero.
        int langSize = System.Enum.GetNames(typeof(ResourceManager.LANGUAGE_TYPE)).Length;

        // China builds load only the Chinese lists, and other builds load every language except
        // Chinese, so the two sets never mix.
        if (BuildSetting._isChina) {
            string langPath = ResourceManager.GetLanguage (ResourceManager.LANGUAGE_TYPE.LT_CHINESE, true);
            
            string path = "Data/FilterData/chat_"+langPath;
            if( ResourceManager.Has (path) ) {
                _stringFilter.LoadBanList (path);
            }
            
            path = "Data/FilterData/nick_"+langPath;
            if( ResourceManager.Has (path) ) {
                _stringFilter.LoadBanList (path, false);
            }
        } else {
            // A language without a chat_ or nick_ asset is skipped quietly; only assets that
            // ResourceManager.Has reports are loaded.
            for (int i = 0; i < langSize; i++)
            {
                // 중국어는 제외한다.
                if (i == (int)ResourceManager.LANGUAGE_TYPE.LT_CHINESE)
                    continue;	

                string langPath = ResourceManager.GetLanguage ((ResourceManager.LANGUAGE_TYPE)i, true);
                
                string path = "Data/FilterData/chat_"+langPath;
                if( ResourceManager.Has (path) ) {
                    _stringFilter.LoadBanList (path);
                }
                
                path = "Data/FilterData/nick_"+langPath;
                if( ResourceManager.Has (path) ) {
                    _stringFilter.LoadBanList (path, false);
                }
            }
        }

        // Loaded unconditionally, after the language lists, on every LoadFilter call.
        _stringFilter.LoadSpecialCharacter("Data/FilterData/special_character");
    }

    /// <summary>
    /// Reads StringInfo records until the stream ends. Each record has three fields, and each field
    /// is an Int32 byte length followed by that many bytes: the key, the text, and the font size
    /// written as decimal text. A length of zero leaves that field at its default value.
    /// </summary>
    void BinaryReaderToStringInfo(BinaryReader br)
    {
        int stringSize = 0;

        // PeekChar returns -1 once no further character can be read, which ends the record loop at
        // the end of the stream.
        while (br.PeekChar() != -1)
        {
            StringInfo pInfo;

            pInfo = new StringInfo();

            stringSize = br.ReadInt32();
            if (stringSize != 0)
                pInfo.index = Utility.ByteToString(br.ReadBytes(stringSize));

            stringSize = br.ReadInt32();
            if (stringSize != 0)
                pInfo.text = Utility.ByteToString(br.ReadBytes(stringSize));

            stringSize = br.ReadInt32();
            // The font size is stored as text and parsed with Convert.ToInt32, so a field such as
            // "24" gives a fontSize of 24.
            if (stringSize != 0)
                pInfo.fontSize = System.Convert.ToInt32(Utility.ByteToString(br.ReadBytes(stringSize)));

            int cIndex = pInfo.index.IndexOf("\u00a0");
            if (cIndex != -1)
            {
                pInfo.index = pInfo.index.Substring(0, cIndex);
            }

            // Records with an empty key are dropped. A key that is already present keeps its
            // earlier record, which lets tables loaded first override later ones.
            if (string.IsNullOrEmpty(pInfo.index) == false)
            {
                if (_dicStr.ContainsKey(pInfo.index) == false)
                {
                    _dicStr.Add(pInfo.index, pInfo);
                }
            }
        }
    }

	/// <summary>
	/// ResourceManager 를 이용해서 로드하는 경우
	/// </summary>
	/// <param name="strLanguageID"></param>
	void LoadFromResourceManager(string strLanguageID, bool first = false)
	{
		// Reads up to six optional dev parts, String_dev_1_{lang} through String_dev_6_{lang},
		// skipping numbers that are absent, and then the main table. Because the first record for
		// a key wins, a dev part overrides the main table for any key they share.
		for(int i=1; i<=6; i++) {
			string path = string.Format("Data_String/String_dev_{0}_{1}", i, strLanguageID);
			if( ResourceManager.Has(path) ) {
				TextAsset pAsset = ResourceManager.Load<TextAsset>(path);
				Stream pStream = new MemoryStream(pAsset.bytes);		
				BinaryReader pReader = new BinaryReader(pStream);		
				BinaryReaderToStringInfo(pReader);	
				// Closing the BinaryReader also closes the MemoryStream beneath it.
				pReader.Close();
			}
		}

		// The main table is loaded without a Has check, unlike the dev parts above.
		string path2 = "Data_String/String_" + strLanguageID;

		// With first set, the main table comes from the Update_Patch folder under
		// ExcludeAssetBundlePath instead of Data_String. LoadFirstData uses this.
		if( first ) {
			path2 = ExcludeAssetBundlePath + "/Update_Patch/Data/String_" + strLanguageID;
		}

		TextAsset pAsset2 = ResourceManager.Load<TextAsset>(path2);
		Stream pStream2 = new MemoryStream(pAsset2.bytes);		
		BinaryReader pReader2 = new BinaryReader(pStream2);		
		BinaryReaderToStringInfo(pReader2);	
		pReader2.Close();
	}
	
	/// <summary>
	/// 문서 폴더에 저장된 파일에서 읽을 경우
	/// </summary>
	/// <param name="strLanguageID"></param>
	/// <returns></returns>
	bool LoadFromFile( string strLanguageID )
	{
		// 문서 용 폴더가 없으면 리턴 false
		string fileName = FileUtilEx.PathForDocumentsFile(_stringDataPath);
        // Returns false when the documents folder or the language file is missing, which makes
        // LoadData fall back to resource assets. The file read is
        // "{documents}/StringData/String_{lang}.bytes".
        if (Directory.Exists(fileName) == false)
        {
            return false;
        }

		string fileFullPath = string.Format("{0}/String_{1}.bytes", fileName, strLanguageID);

	    if (File.Exists(fileFullPath) == false)
	    {
            return false;
	    }
    
	    FileStream fs = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);
        BinaryReaderToStringInfo(br);
		// The reader is closed before the FileStream, so the stream is released whichever close
		// actually releases it.
		br.Close();
		fs.Close();
        return true;
	}

	/// <summary>
	/// Clears the table and loads only the patch-path tables. It neither sets isLoad nor loads
	/// filters, so a later LoadData still runs in full. Without force, that later call keeps these
	/// entries ahead of any reloaded ones.
	/// </summary>
	public void LoadFirstData(string strLanguageID)
	{
        _dicStr.Clear();
        LoadFromResourceManager (strLanguageID, true);
    }

	/// <summary>
	/// Load order is the downloaded file if present, otherwise resource assets, then the filters,
	/// then isLoad is set. A repeated call returns at once unless force is true.
	/// </summary>
	public void LoadData( string strLanguageID, bool force = false )
	{
		if(isLoad && !force) {
			return;
		}

		// Forced reloads clear first. Otherwise the first-record-wins rule would keep every old
		// entry and ignore the new text.
		if (force) {
			_dicStr.Clear();
		}

		if (string.IsNullOrEmpty (_stringDataPath)) {
			LoadFromResourceManager(strLanguageID);
		} else {
			// 다운로드 폴더에서 읽어드린다.
			if(false == LoadFromFile(strLanguageID)) {
				LoadFromResourceManager(strLanguageID);
			} 
		}
        
        // Filters load on every full load, including forced reloads.
        LoadFilter (strLanguageID);

		isLoad = true;
	}

	#region filtering functions

	/// <summary>
	/// NickName 금지어 필터. 치환 없이 문구만 반환한다.
	/// </summary>
	public string FilterNickName(string source)
	{
		// Passes false for both flags and returns whatever FilteringEntireChat returns, leaving
		// the caller's string unchanged.
		return _stringFilter.FilteringEntireChat(ref source, false, false);
	}

	/// <summary>
	/// 전체 채팅 금지어 필터링.
	/// </summary>
	public string FilterChatting(string source)
	{
		// The return value is discarded here. The filtered text comes back through the ref
		// parameter, which this method then returns.
		_stringFilter.FilteringEntireChat(ref source, true, true);
		return source;
	}
    public string FilterChatting(string source, bool replace)
    {
        // Same as the one-argument form except that the caller picks the replace flag and the
        // filter's return value is passed back.
        return _stringFilter.FilteringEntireChat(ref source, true, replace);
    }

	#endregion filtering functions

	/// <summary>
	/// 문자열 테이블의 정보를 얻는다.
	/// </summary>
	/// <param name="strName"></param>
	/// <returns></returns>
	public StringInfo GetStringInfo(string index)
	{
		// A missing key produces a new StringInfo whose text is the key itself, and it is not
		// stored. Callers therefore display the key, with the default font size, instead of
		// receiving null.
		if (_dicStr.ContainsKey(index) == true)
		{
			return _dicStr[index];
		}

		return new StringInfo() { text = index };
	}

	public string Format(string index, params object[] args)
	{
		// Because missing keys fall back to their own name, this null test only catches stored
		// records whose text field had zero length.
		if (GetStringInfo(index).text == null)
			return index.ToString();

		if( args.Length > 0 )
		{
			string sourceStr = GetStringInfo(index).text;

			// Only the highest placeholder is checked. With two args the template must contain
			// "{1}", otherwise the raw key is returned instead of a partly filled template. A
			// placeholder with a format specifier such as "{1:N0}" does not match this check.
			int lastArgNum = args.Length - 1;

			if( sourceStr.Contains("{"+lastArgNum+"}") == false)
				return index.ToString();

			return string.Format(sourceStr, args);
		}
		else
		{
			return GetStringInfo(index).text;
		}
	}

	/// <summary>
	/// Takes at most one value. A null arg returns the template unformatted, so any braces in it
	/// stay as they are.
	/// </summary>
	public string GetString(string index, object arg = null)
	{
		if (GetStringInfo(index).text == null)
			return index.ToString();

		if (arg == null)
			return GetStringInfo(index).text;

		string sourceStr = GetStringInfo(index).text;

		return string.Format(sourceStr, arg);
	}

	/// <summary>
	/// 최대 4개 파라미터 사용 가능
	/// </summary>
	public string GetSpecialString(string index, object val0 = null, object val1 = null, object val2 = null, object val3 = null)
	{
		// 파라미터갯수 확인
		string checkStr = GetString(index);
		// These tests look for the opening "{n" only, so the highest of {0} to {3} present in the
		// template decides how many values are passed to Format.
		bool bChk0 = checkStr.Contains("{0");
		bool bChk1 = checkStr.Contains("{1");
		bool bChk2 = checkStr.Contains("{2");
		bool bChk3 = checkStr.Contains("{3");

		// Values that are not supplied are replaced with their own placeholder text, so formatting
		// leaves "{n}" in place instead of failing. For example, template "{0} won {1}" with only
		// val0 = 5 gives "5 won {1}".
		if(val0 == null)
			val0 = "{0}";
		if(val1 == null)
			val1 = "{1}";
		if(val2 == null)
			val2 = "{2}";
		if(val3 == null)
			val3 = "{3}";

		// Checked from the highest placeholder down, so a template using {3} always receives four
		// values, filled placeholders included.
		if (bChk3)
		{
			return Format(index, val0.ToString(), val1.ToString(), val2.ToString(), val3.ToString());
		}
		else if (bChk2)
		{
			return Format(index, val0.ToString(), val1.ToString(), val2.ToString());
		}
		else if (bChk1)
		{
			return Format(index, val0.ToString(), val1.ToString());
		}
		else if (bChk0)
		{
			return Format(index, val0.ToString());
		}

		// Reached when the template has no {0} to {3} placeholder, in which case the GetString
		// text is returned as is.
		return checkStr;
	}

	public string GetSpecialString2(string index, params object[] args)
	{
		// For a key missing from the table, the key and its arguments are joined with commas
		// instead: key "k" with args 3 and 7 returns "k,3,7".
		if( (Instance()._dicStr.ContainsKey(index)) == false )
		{
			if(args != null && args.Length > 0)
			{
				string strKey = index;
				for(int i=0 ; i<args.Length ; ++i)
				{
					strKey += ("," + args[i].ToString());
				}

				return strKey;
			}

			return index;
		}
	
		// Zero arguments, or more than four, fall back to the no-value form, so every placeholder
		// in the template stays literal.
		if (args == null)
		{
			return GetSpecialString (index);
		}
		else if (args.Length == 1)
		{
			return GetSpecialString (index, args [0]);
		}
		else if (args.Length == 2)
		{
			return GetSpecialString (index, args [0], args [1]);
		}
		else if (args.Length == 3)
		{
			return GetSpecialString (index, args [0], args [1], args [2]);
		}
		else if (args.Length == 4)
		{
			return GetSpecialString (index, args [0], args [1], args [2], args [3]);
		}
		else
		{
			return GetSpecialString (index);
		}
	}

	/// <summary>
	/// The label's font size changes only when the record sets a nonzero size. A missing key shows
	/// the key text at the label's current size.
	/// </summary>
	public void FillUILabel(UILabel label, string index)
	{
		StringInfo pInfo = GetStringInfo(index);

		if( pInfo.fontSize != 0) {
			label.fontSize = pInfo.fontSize;
		}
		label.text = pInfo.text;
	}

	#region Money

	/// <summary>
	/// Maps a unit letter to the suffix for the current language. English maps A to D onto T, B, M
	/// and K. The CJK languages use their own characters for A, B and C, and any other letter gets
	/// the C unit. Every other language, Korean included, uses the default Korean units.
	/// </summary>
	private string GetMoneyUnitString(string unit)
	{
		switch(ResourceManager.LangType)
		{
		case ResourceManager.LANGUAGE_TYPE.LT_ENGLISH:
			{
				if(unit == "A")
					return "T";
				else if(unit == "B")
					return "B";
				else if(unit == "C")
					return "M";
				else if(unit == "D")
					return "K";
				return "K";
			}
		case ResourceManager.LANGUAGE_TYPE.LT_TAIWAN:
			{
				if(unit == "A")
					return "兆";
				else if(unit == "B")
					return "億";
				else if(unit == "C")
					return "萬";
				return "萬";
			}
		case ResourceManager.LANGUAGE_TYPE.LT_CHINESE:
			{
				if(unit == "A")
					return "兆";
				else if(unit == "B")
					return "亿";
				else if(unit == "C")
					return "万";
				return "万";
			}
		case ResourceManager.LANGUAGE_TYPE.LT_JAPANESE:
			{
				if(unit == "A")
					return "兆";
				else if(unit == "B")
					return "億";
				else if(unit == "C")
					return "万";
				return "万";	
			}
		default:
			{
				if(unit == "A")
					return "조";
				else if(unit == "B")
					return "억";
				else if(unit == "C")
					return "만";
				return "만";
			}
		}
	}

	/// <summary>
	/// Splits money into display groups for the current language. English uses base 1000: A is
	/// money / 10^12 with no upper limit, and B, C and D are the thousands groups below it. For
	/// 1,234,567,890 that gives A 0, B 1, C 234, D 567.
	/// </summary>
	MoneyInfo GetMoneyInfo( long money, bool forBMFont )
	{
		MoneyInfo mInfo = new MoneyInfo();

		mInfo._Total = money;

		switch(ResourceManager.LangType)
		{
		case ResourceManager.LANGUAGE_TYPE.LT_ENGLISH:
			{
				long tempMoney = money;

				// A - T
				long tempA = (tempMoney / 1000000000000L);
				mInfo._A = (int)tempA;

				// B - B
				long tempB = (tempMoney / 1000000000);
				tempB = (tempB % 1000);
				mInfo._B = (int)tempB;

				// C - M
				long tempC = (tempMoney / 1000000);
				tempC = (tempC % 1000);
				mInfo._C = (int)tempC;

				// D - K
				long tempD = (tempMoney / 1000);
				tempD = (tempD % 1000);
				mInfo._D = (int)tempD;
			}
			break;
		// Non-English languages use base 10000: B = (money / 10^8) % 10000 and C = (money / 10^4)
		// % 10000, and D stays 0. For 1,234,567,890 that gives A 0, B 12, C 3456.
		default:
			{
				long tempMoney = money;

				// A - 조
				long tempA = (tempMoney / 1000000000000L);
				mInfo._A = (int)tempA;

				// B - 억
				long tempB = (tempMoney / 100000000);
				tempB = (tempB % 10000);
				mInfo._B = (int)tempB;

				// C - 만
				long tempC = (tempMoney / 10000);
				tempC = (tempC % 10000);
				mInfo._C = (int)tempC;
			}
			break;
		}
		
		// forBMFont picks bare unit letters instead of the localized suffixes from
		// GetMoneyUnitString.
		if(ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_CHINESE) {
			mInfo._unitA = forBMFont ? "C" : GetMoneyUnitString("C");
			mInfo._unitB = forBMFont ? "B" : GetMoneyUnitString("B");
			mInfo._unitC = forBMFont ? "C" : GetMoneyUnitString("C");
			mInfo._unitD = forBMFont ? "D" : GetMoneyUnitString("D");
		} else {
			mInfo._unitA = forBMFont ? "A" : GetMoneyUnitString("A");
			mInfo._unitB = forBMFont ? "B" : GetMoneyUnitString("B");
			mInfo._unitC = forBMFont ? "C" : GetMoneyUnitString("C");
			mInfo._unitD = forBMFont ? "D" : GetMoneyUnitString("D");
		}
		return mInfo;
	}

	/// <summary>
	/// Joins value and unit pairs, putting a space between pairs. Only 2, 4 or 6 arguments are
	/// handled: (12, "B", 3456, "C") gives "12B 3456C", and any other count returns null.
	/// </summary>
	public string GetMoneyFormat(params object[] list)
	{
		string result = null;
		
		if( list.Length == 2 ) {
			result = string.Format("{0}{1}", list);
		} else if( list.Length == 4 ) {
			result = string.Format("{0}{1} {2}{3}", list);
		} else if( list.Length == 6 ) {
			result = string.Format("{0}{1} {2}{3} {4}{5}", list);
		}
		
		return result;
	}

	//long money 인 자금이 어떤 구조의 long 인지 알려줌
	public string GetStringFromMoney( long money, bool forBMFont = true )
	{
		// A negative amount is formatted by its absolute value and gets a leading "-" at the end.
		bool isMinus = false;
		
		if( money < 0 ) {
			isMinus = true;
			money *= -1;
		}
		
		MoneyInfo mInfo = GetMoneyInfo(money, forBMFont);
		
		switch(ResourceManager.LangType)
		{
		case ResourceManager.LANGUAGE_TYPE.LT_ENGLISH:
			{
				string sValue = null;

				// English shows the largest nonzero group followed by the next nonzero group below
				// it and drops the rest. 1,234,567,890 gives "1B 234M", or "1B 234C" with bare
				// letters. An amount below 1000 has no nonzero group and prints as plain digits,
				// such as "999".
				if(mInfo._A > 0 && mInfo._B > 0 && mInfo._C > 0) {
					sValue = GetMoneyFormat( mInfo._A, mInfo._unitA, mInfo._B, mInfo._unitB);
				} else if(mInfo._A > 0 && mInfo._B > 0 && mInfo._D > 0) {
					sValue = GetMoneyFormat( mInfo._A, mInfo._unitA, mInfo._B, mInfo._unitB);
				} else if(mInfo._A > 0 && mInfo._B > 0) {
					sValue = GetMoneyFormat( mInfo._A, mInfo._unitA, mInfo._B, mInfo._unitB);
				} else if(mInfo._A > 0 && mInfo._C > 0 && mInfo._D > 0) {
					sValue = GetMoneyFormat( mInfo._A, mInfo._unitA, mInfo._C, mInfo._unitC);
				} else if(mInfo._A > 0 && mInfo._C > 0) {
					sValue = GetMoneyFormat( mInfo._A, mInfo._unitA, mInfo._C, mInfo._unitC);
				} else if(mInfo._A > 0 && mInfo._D > 0) {
					sValue = GetMoneyFormat( mInfo._A, mInfo._unitA, mInfo._D, mInfo._unitD);
				} else if(mInfo._A > 0) {
					sValue = GetMoneyFormat( mInfo._A, mInfo._unitA);

				} else if(mInfo._B > 0 && mInfo._C > 0 && mInfo._D > 0) {
					sValue = GetMoneyFormat( mInfo._B, mInfo._unitB, mInfo._C, mInfo._unitC);
				} else if(mInfo._B > 0 && mInfo._C > 0) {
					sValue = GetMoneyFormat( mInfo._B, mInfo._unitB, mInfo._C, mInfo._unitC);
				} else if(mInfo._B > 0 && mInfo._D > 0) {
					sValue = GetMoneyFormat( mInfo._B, mInfo._unitB, mInfo._D, mInfo._unitD);
				} else if(mInfo._B > 0) {
					sValue = GetMoneyFormat( mInfo._B, mInfo._unitB);

				} else if(mInfo._C > 0 && mInfo._D > 0) {
					sValue = GetMoneyFormat( mInfo._C, mInfo._unitC, mInfo._D, mInfo._unitD);
				} else if(mInfo._C > 0) {
					sValue = GetMoneyFormat( mInfo._C, mInfo._unitC);

				} else if(mInfo._D > 0) {
					sValue = GetMoneyFormat(mInfo._D, mInfo._unitD);

				} else {
					sValue = mInfo._Total.ToString();
				}
				if(isMinus == true)
					return string.Format("-{0}", sValue);
				else
					return sValue;
			}
		case ResourceManager.LANGUAGE_TYPE.LT_CHINESE:
			{
				string sValue = null;
				if( mInfo._A > 0 ) {
					if( mInfo._B > 0 ) {
						sValue = string.Format( "{0}{1} {2}{3}", mInfo._A, mInfo._unitA, mInfo._B, mInfo._unitB);
					} else {
						sValue = string.Format("{0}{1}{2}", mInfo._A, mInfo._unitA, mInfo._unitB);
					}
				} else if( mInfo._B > 0 ) {
					// With no A group, the B group is shown alone or followed by the C group when
					// C is nonzero.
					if( mInfo._C > 0 ) {
						sValue = string.Format( "{0}{1} {2}{3}", mInfo._B, mInfo._unitB, mInfo._C, mInfo._unitC);
					} else {
						sValue = string.Format("{0}{1}", mInfo._B, mInfo._unitB);
					}
				} else if( mInfo._C > 0 ) {
					sValue = string.Format("{0}{1}", mInfo._C, mInfo._unitC);
				} else {
					sValue = mInfo._Total.ToString();
				}
				if(isMinus == true)
					return string.Format("-{0}", sValue);
				else
					return sValue;
			}
		// Default languages pair A with B, or B with C, and drop anything smaller. With bare
		// letters 1,234,567,890 gives "12B 3456C". Amounts under 10,000 print as plain digits.
		default:
			{
				string sValue = null;
				if( mInfo._A > 0 ) {
					if( mInfo._B > 0 ) {
						sValue = string.Format( "{0}{1} {2}{3}", mInfo._A, mInfo._unitA, mInfo._B, mInfo._unitB);
					} else {
						sValue = string.Format("{0}{1}", mInfo._A, mInfo._unitA);
					}
				} else if( mInfo._B > 0 ) {
					if( mInfo._C > 0 ) {
						sValue = string.Format( "{0}{1} {2}{3}", mInfo._B, mInfo._unitB, mInfo._C, mInfo._unitC);
					} else {
						sValue = string.Format("{0}{1}", mInfo._B, mInfo._unitB);
					}
				} else if( mInfo._C > 0 ) {
					sValue = string.Format("{0}{1}", mInfo._C, mInfo._unitC);
				} else {
					sValue = mInfo._Total.ToString();
				}
				if(isMinus == true)
					return string.Format("-{0}", sValue);
				else
					return sValue;
			}
		}
	}
	
	public string GetSimpleStringFromMoney( long money, bool forBMFont = true )
	{
		// Only the largest nonzero group is shown, and negative amounts are not treated specially
		// here. When every group is zero the smallest unit prints with 0: English 999 becomes 0
		// with the D unit.
		MoneyInfo mInfo = GetMoneyInfo(money, forBMFont);
		
		switch(ResourceManager.LangType)
		{
		case ResourceManager.LANGUAGE_TYPE.LT_ENGLISH:
			if(mInfo._A > 0)
				return GetMoneyFormat( mInfo._A, mInfo._unitA);
			else if(mInfo._B > 0)
				return GetMoneyFormat( mInfo._B, mInfo._unitB);
			else if(mInfo._C > 0)
				return GetMoneyFormat( mInfo._C, mInfo._unitC);
			else
				return GetMoneyFormat( mInfo._D, mInfo._unitD);
		case ResourceManager.LANGUAGE_TYPE.LT_CHINESE:
			if( mInfo._A > 0 ) {
				return string.Format("{0}{1}{2}", mInfo._A, mInfo._unitA, mInfo._unitB);
			} else if( mInfo._B > 0 ) {
				return string.Format("{0}{1}", mInfo._B, mInfo._unitB);
			} else {
				return string.Format("{0}{1}", mInfo._C, mInfo._unitC);
			}
		default:
			if( mInfo._A > 0 ) {
				return string.Format("{0}{1}", mInfo._A, mInfo._unitA);
			} else if( mInfo._B > 0 ) {
				return string.Format("{0}{1}", mInfo._B, mInfo._unitB);
			} else {
				return string.Format("{0}{1}", mInfo._C, mInfo._unitC);
			}
		}
	}
	#endregion

	#region MapInfo
	public string GetStringMap(int mapID)
	{
		// Finds the map record by id and translates its name. An unknown id returns an empty
		// string.
		MAP_BASE_INFO mInfo = DataManager.instance._mapBaseInfoList.Find((MAP_BASE_INFO x) => x.id == mapID);
		if(mInfo != null) {
			return Instance().GetString(mInfo.name);
		} else {
			return string.Empty;
		}
	}
	#endregion
	
	#region PlayTypeInfo
	public string GetStringPlayTypeTitle(Define.PLAY_TYPE type)
	{
		PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory(type, false);
		
		// A null category returns empty. The guild test comes before the free test, so a category
		// with a guild type never reaches isFree. Both guild types give the same key here, and a
		// guild type other than Minor or Major falls through to empty.
		if (category == null) {
			return string.Empty;
		}
		
		if (category.guildType > 0) {
			if (category.guildType == PlayTypeHelper.PlayTypeCategory.GuildType.Minor) {
				return GetString("b1263");
			} else if (category.guildType == PlayTypeHelper.PlayTypeCategory.GuildType.Major) {
				return GetString("b1263");
			}
		} else if (category.isFree) {
			return GetString("s1869");
		}
		
		return string.Empty;
	}

	public string GetStringPlayType(Define.PLAY_TYPE type)
	{
		PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory(type, false);
		
		// Same decision order as GetStringPlayTypeTitle, except that Minor and Major guild types
		// each have their own key.
		if (category == null) {
			return string.Empty;
		}
		
		if (category.guildType > 0) {
			if (category.guildType == PlayTypeHelper.PlayTypeCategory.GuildType.Minor) {
				return GetString("s2495");
			} else if (category.guildType == PlayTypeHelper.PlayTypeCategory.GuildType.Major) {
				return GetString("s2494");
			}
		} else if (category.isFree) {
			return GetString("s1869");
		}
		
		return string.Empty;
	}
	#endregion

	public string GetPrefabNameLargeCharacter(int iteminfo_char_ID)
	{
		// The character id indexes _itemCharacterMap directly, with no presence check.
		string fileName = DataManager.instance._itemCharacterMap[iteminfo_char_ID].largeportraitName;
		string result = string.Format("Prefab/CharacterLarge/{0}", fileName);
		
		return result;
	}

	public string GetTextureNameNewVip(int grade)
	{
		return string.Format("Sprite/icon_group/icon_vip/shop_icon_vip_bonus_{0}", grade);
	}

	public string GetTextureNameVIP(int grade = -1)
	{
		// Without current VIP data it logs an error and returns empty, even when an explicit grade
		// is given.
		if (GameGlobal.Instance().curUserVipInfo == null) {
			MLog.LogError("curUserVipInfo is null");
			return string.Empty;
		}
		
		string result = string.Empty;

		// A grade of -1 means the current user's icon. Any other grade takes the first
		// _vipInfoList entry with that grade, and no match leaves the result empty. The icon path
		// is appended directly after "Sprite" with no separator.
		if (grade == -1) {
			result = string.Format("Sprite{0}", GameGlobal.Instance().curUserVipInfo.vip_Icon);
		} else {
			for (int i = 0; i < DataManager.instance._vipInfoList.Count; ++i) {
				if (DataManager.instance._vipInfoList [i].grade == grade) {
					result = string.Format("Sprite{0}", DataManager.instance._vipInfoList [i].vip_Icon);
					break;
				}
			}
		}

		return result;
	}

	public string GetTextureNameLargeCharacter(int iteminfo_char_ID)
	{
		string fileName = DataManager.instance._itemCharacterMap[iteminfo_char_ID].largeportraitName;
		string result = string.Format("Sprite/icon_group/icon_character/{0}", fileName);
		
		return result;
	}

	public string GetCharacterPriceIco()
	{
		// Takes the first entry the dictionary enumerator yields, and from it the first level
		// row's sell item type, which is then mapped to an icon path.
		Dictionary<int, List<CHARACTER_LEVEL_INFO>>.Enumerator characterLevelInfoList = DataManager.instance._characterLevelMap.GetEnumerator();
		characterLevelInfoList.MoveNext();

		return GetTextureNameFromItemType((Define.ITEM_TYPE)characterLevelInfoList.Current.Value[0].levelInfo[0].sell_ItemType);
	}

	public string GetCountStringFromItemType(Define.ITEM_TYPE type, long value)
	{
		string resultString = null;
		
		// Joy is abbreviated like money with localized suffixes. The currency types listed next
		// get culture digit grouping, so 12345 might read "12,345". Any other type gets an "x"
		// prefix.
		if(type == Define.ITEM_TYPE.ITEM_TYPE_JOY) {
			resultString = Instance().GetStringFromMoney(value, false);
		} else if(
			type == Define.ITEM_TYPE.ITEM_TYPE_CASH ||
			type == Define.ITEM_TYPE.ITEM_TYPE_CASH_P ||
			type == Define.ITEM_TYPE.ITEM_TYPE_GOLD ||
			type == Define.ITEM_TYPE.ITEM_TYPE_TOPAZ ||
			type == Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT ||
			type == Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER ||
			type == Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX ) {
			resultString = value.ToString("N0", ResourceManager.GetCultureInfo());
		} else {
			// A character always counts as one, so a character reward prints "x1" whatever value
			// was passed.
			if(type == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER) {
				value = 1;
			}
			
			resultString = string.Format("x{0}", value.ToString("N0", ResourceManager.GetCultureInfo()));
		}
		
		return resultString;
	}
    public string GetTextureNameFromSkillTicketType(Define.TICKET_TYPE type)
    {
        // Only the two ticket types shown have icons; every other type returns empty.
        switch (type)
        {
            case Define.TICKET_TYPE.CHARACTER_CASH: return "Sprite/icon_group/icon_money/common_icon_skillcard_ticket_premium"; 
            case Define.TICKET_TYPE.CHARACTER_NORMAL: return "Sprite/icon_group/icon_money/common_icon_skillcard_ticket_normal";
            default:
                return string.Empty;
        }
    }

	public string GetTextureNameFromItemType(Define.ITEM_TYPE type, int itemInfoID = 0)
	{
		// Currency types map to fixed icon paths and ignore itemInfoID. Table-backed types look up
		// itemInfoID in their own map and return empty when it is absent. Found entries return
		// "Sprite" followed directly by the stored resource path.
		switch (type) 
		{
			case Define.ITEM_TYPE.ITEM_TYPE_CASH: 
			case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:  				return "Sprite/icon_group/icon_money/common_icon_cash_crystal"; 
			case Define.ITEM_TYPE.ITEM_TYPE_TOPAZ:					return "Sprite/icon_group/icon_money/common_icon_cash_topaz";
			case Define.ITEM_TYPE.ITEM_TYPE_GOLD:					return "Sprite/icon_group/icon_money/common_icon_coin";
			case Define.ITEM_TYPE.ITEM_TYPE_JOY:					return "Sprite/icon_group/icon_money/common_icon_joy";
			case Define.ITEM_TYPE.ITEM_TYPE_SOCIAL:					return "Sprite/icon_group/icon_money/common_icon_gp";
			case Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT:			return "Sprite/icon_group/icon_money/luxury_icon";
			case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER:			return "Sprite/icon_group/icon_money/common_icon_powder";
			case Define.ITEM_TYPE.ITEM_TYPE_SKILLMIX_MILEAGE_POINT:	return "Sprite/icon_group/icon_money/skillmix_mileage_icon";
                
			case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD: {
				if( DataManager.instance._itemSkillCardMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}
				
				string fileName = DataManager.instance._itemSkillCardMap[itemInfoID].mail_DisplayResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}
				
			case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET: {
				if( DataManager.instance._itemSkillcardTicketMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}

				string fileName = DataManager.instance._itemSkillcardTicketMap[itemInfoID].mail_DisplayResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}
				
			case Define.ITEM_TYPE.ITEM_TYPE_INSTANCE: {
				if( DataManager.instance._itemInstanceMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}

				ITEM_INSTANCE info = DataManager.instance._itemInstanceMap[itemInfoID];
				// An entry can exist yet hold null, so this guard returns empty in that case as
				// well.
				if( info == null ) {
					return string.Empty;
				}
					
				string fileName = DataManager.instance._itemInstanceMap[itemInfoID].mail_DisplayResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}
				
			case Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST_TICKET: {
				if( DataManager.instance._itemDiceDustTicketMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}

				string fileName = DataManager.instance._itemDiceDustTicketMap[itemInfoID].mail_DisplayResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET: {
					if( DataManager.instance._itemCharacterTicketMap.ContainsKey(itemInfoID) == false) {
						return string.Empty;
					}
					
					string fileName = DataManager.instance._itemCharacterTicketMap[itemInfoID].mail_DisplayResource;
					string result = string.Format("Sprite{0}", fileName);
					return result;
				}
			case Define.ITEM_TYPE.ITEM_TYPE_CHANNEL_TICKET: {
					if( DataManager.instance._itemChannelTicketMap.ContainsKey(itemInfoID) == false) {
						return string.Empty;
					}
					
					string fileName = DataManager.instance._itemChannelTicketMap[itemInfoID].mail_DisplayResource;
					string result = string.Format("Sprite{0}", fileName);
					return result;
				}
			case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_MIX: {
				if( DataManager.instance._itemskillcardMixMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}
				
				string fileName = DataManager.instance._itemskillcardMixMap[itemInfoID].mail_DisplayResource;
				// Skill card mix resources are file names placed inside the money icon folder,
				// unlike the other table types.
				string result = string.Format("Sprite/icon_group/icon_money/{0}", fileName);
				return result;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME: {
				if( DataManager.instance._itemChangeNickNameMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}
				
				string fileName = DataManager.instance._itemChangeNickNameMap[itemInfoID].mail_DisplayResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST: {
				if( DataManager.instance._itemDiceDustMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}
				
				string fileName = DataManager.instance._itemDiceDustMap[itemInfoID].mail_DisplayResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_RANDOM_BOX: {
				if( DataManager.instance._itemRandomBoxtMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}
				
				string fileName = DataManager.instance._itemRandomBoxtMap[itemInfoID].mail_DisplayResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}
				
			case Define.ITEM_TYPE.ITEM_TYPE_GOODS: {
				if( DataManager.instance._itemGoodsMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}
				
				string fileName = DataManager.instance._itemGoodsMap[itemInfoID].mail_DisplayResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET: {
				if( DataManager.instance._itemGoodsTicketMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}
				
				string fileName = DataManager.instance._itemGoodsTicketMap[itemInfoID].mail_DisplayResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_CRAFT: {
				if( DataManager.instance._item_craft_map.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}
				
				string fileName = DataManager.instance._item_craft_map[itemInfoID].mail_DisplayResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX: {
				if( DataManager.instance._itemTimeBoxMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}
				
				// Time boxes use the fullResource field where the other tables use
				// mail_DisplayResource.
				string fileName = DataManager.instance._itemTimeBoxMap[itemInfoID].fullResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}
			case Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX: {
				if( DataManager.instance._itemSelectionBoxMap.ContainsKey(itemInfoID) == false) {
					return string.Empty;
				}
				
				string fileName = DataManager.instance._itemSelectionBoxMap[itemInfoID].mail_DisplayResource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
			}

			case Define.ITEM_TYPE.ITEM_TYPE_DROP_REWARD: {
				// Drop rewards ignore itemInfoID and always use the single UI record in
				// DataManager.
				string fileName = DataManager.instance._drop_reward_ui_info.ui_display_resource;
				string result = string.Format("Sprite{0}", fileName);
				return result;
				
			}

            case Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_MATERIAL:
            {
                // The enchant types use DataManager getters, and a null result from them gives an
                // empty path.
                ITEM_SKILL_ENCHANT_MATERIAL info = DataManager.instance.GetSkillEnchantMaterial(itemInfoID);
                if (info != null)
                {
                    return string.Format("Sprite{0}", info.displayResource);
                }
                return string.Empty;
            }
            case Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_TICKET:
            {
                ITEM_SKILL_ENCHANT_TICKET info = DataManager.instance.GetItemSkillEnchantTicket(itemInfoID);
                if (info != null)
                {
                    return string.Format("Sprite{0}", info.displayResource);
                }
                return string.Empty;
            }

			default:
				return string.Empty;
		}
	}

	public string GetFullTextureName( Define.ITEM_TYPE type, string name )
	{
		// Only skill cards and characters are mapped here; every other item type returns empty.
		switch (type) 
		{
			case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD:
			{
				return string.Format("Sprite{0}", name);
			}
				
			case Define.ITEM_TYPE.ITEM_TYPE_CHARACTER:
			{
				return string.Format("Sprite/icon_group/icon_character/{0}", name);
			}
				

			default:
				return string.Empty;
		}
	}

	public string GetFullTextureName( UITEXTURE_PATH_TYPE type, string name )
	{
		// Each UI texture category has its own folder prefix, and unknown categories fall back to
		// "Sprite" plus the name.
		switch (type) 
		{
		case UITEXTURE_PATH_TYPE.RANK_ICON:
			{
				return string.Format("Sprite/icon_group/icon_ranking/{0}", name);
			}
		case UITEXTURE_PATH_TYPE.SHOP:
			{
				return string.Format("Sprite{0}", name);
			}
		case UITEXTURE_PATH_TYPE.DICE_DUST:
			{
				return string.Format("Sprite{0}", name);
			}
		case UITEXTURE_PATH_TYPE.MONEY:
			{
				return string.Format("Sprite/icon_group/icon_money/{0}", name);
			}
		case UITEXTURE_PATH_TYPE.NATIONAL_FLAG:
			{
				return string.Format("Sprite{0}", name);
			}
		case UITEXTURE_PATH_TYPE.MAP_ICON:
			{
				return string.Format("Sprite/setting_map/{0}", name);
			}
		case UITEXTURE_PATH_TYPE.TITLE_BACKGROUND:
			{
				return string.Format("Sprite{0}", name);
			}
		case UITEXTURE_PATH_TYPE.VIP_ICON:
			{
				return string.Format("Sprite{0}", name);
			}
		case UITEXTURE_PATH_TYPE.ITEM_GET_INFO:
			{
				return string.Format("Sprite{0}", name);
			}
		case UITEXTURE_PATH_TYPE.SIEGE_FRAME:
			{
				return string.Format("Sprite/icon_group/icon_vip/{0}", name);
			}
			
			default:
			{
				return string.Format("Sprite{0}", name);
			}
		}
	}

	#region time
	public string GetStringThousandMarking(long longValue)
	{
		// Zero and negative values skip digit grouping, so -12345 prints "-12345" while 12345
		// prints grouped, e.g. "12,345".
		if (longValue <= 0) {
			return longValue.ToString();
		}

		string result = longValue.ToString("N0", ResourceManager.GetCultureInfo());

		return result;
	}

	///<summary>
	/// 초 단위의 시간을 시:분:초로 바꾼다.
	///</summary>
	public string TimeToStrHMS(long time)
	{
		// Negative times are clamped to zero. Hours are not wrapped at 24, so with 3600-second
		// hours 90061 seconds prints "25:01:01". Two-digit padding is a minimum, so 100 hours or
		// more simply prints more digits.
		if (time < 0)
			time = 0;

		return string.Format("{0:00}:{1:00}:{2:00}", (time / TimeManager.HOUR_SEC), (time % TimeManager.HOUR_SEC / TimeManager.MIN_SEC), (time % TimeManager.MIN_SEC));
	}

	///<summary>
	/// 초 단위의 시간을 시:분으로 바꾼다.
	///</summary>
	public string TimeToStrHM(long time)
	{
		// Clamps negatives to zero and drops the seconds. Hours are again unbounded.
		if (time < 0)
			time = 0;

		return string.Format("{0:00}:{1:00}", (time / TimeManager.HOUR_SEC), (time % TimeManager.HOUR_SEC / TimeManager.MIN_SEC));
	}
	
	///<summary>
	/// 초 단위의 시간을 일:시간:분으로 바꾼다.
	///</summary>
	public string TimeToStrDHM(long time)
	{
		// Prints days, then hours within the day, then minutes within the hour, each padded to two
		// digits and followed by D, H and M.
		if (time < 0)
			time = 0;

		return string.Format("{0:00}D{1:00}H{2:00}M", (time / TimeManager.DAY_SEC), (time % TimeManager.DAY_SEC / TimeManager.HOUR_SEC), (time % TimeManager.HOUR_SEC / TimeManager.MIN_SEC) );
	}

	public string TimeToStrDay(long time, string customStringID="")
	{
		string stringID = "DATE_DAY";

		// An empty customStringID keeps the default key "DATE_DAY".
		if ( customStringID != string.Empty ) {
			stringID = customStringID;
		}

		//패치 때문에 일수 계산시 초 단위 값 계산
		return Instance().GetSpecialString(stringID, (1 + time / 86400));
	}

	public string TimeToStrDayOrHourMin(long time)
	{
		// Only more than a full day (86400 seconds) switches to the day form; exactly 86400 still
		// shows hours and minutes.
		if (time > 86400)
		{
			return TimeToStrDay(time);
		}

		return TimeToStrHourMin(time);
	}

	public string TimeToStrHourMin(long time)
	{
		// With zero hours, only minutes are shown, even when that is 0. With zero minutes, only
		// hours are shown. With 3600-second hours, 7200 uses "s_time_H" with 2 and 5400 uses
		// "s_time_HM" with 1 and 30.
		long HH = time / TimeManager.HOUR_SEC;
		long MM = (time % TimeManager.HOUR_SEC) / TimeManager.MIN_SEC;

		if (HH == 0)
		{
			return StringManager.Instance().GetSpecialString("s_time_M", MM);
		}
		
		if (MM == 0) {
			return StringManager.Instance().GetSpecialString("s_time_H", HH);
		}

		return StringManager.Instance().GetSpecialString("s_time_HM", HH, MM);
	}

	public string TimeToStrHour(long time)
	{
		// Whole hours only; the remaining minutes are dropped.
		long HH = time / TimeManager.HOUR_SEC;
		return StringManager.Instance().GetSpecialString("s_time_H", HH);
	}

	public string TimeToStrMinBefore(long time)
	{
		// One minute is added before choosing the unit, so 0 seconds reads as 1 minute and 3599
		// becomes 3659, shown as 1 hour. The day branch formats the adjusted value.
		time += 60;

		if (time > 86400)
		{
			return TimeToStrDay(time);
		} 
		else if (time > 3600)
		{
			long HH = time / 3600;
			return Instance().GetSpecialString("DATE_HOUR_BEFORE", HH);
		}
		else 
		{
			long MM = time / 60;
			return Instance().GetSpecialString("DATE_MIN_BEFORE", MM);
		}
	}

	public string TimeToStrHourBefore(long time)
	{
		// One hour is added first: 0 seconds reads as 1 hour, and 86000 becomes 89600, which is
		// past a day and shows as day 2.
		time += 3600;

		if (time > 86400)
		{
			return TimeToStrDay(time);
		}
		else
		{
			long HH = time / 3600;
			return Instance().GetSpecialString("DATE_HOUR_BEFORE", HH);
		}
	}

	public string TimeToStr(long time, bool useColor = true)
	{
        // Spans longer than a day use a day string, and useColor picks "DATE_DAY" or "DATE_DAY2".
        // Shorter spans fall back to H:M:S, which clamps negatives to 00:00:00.
        if (time > 86400)
        {
            if (useColor == true)
            {
                return TimeToStrDay(time);
            }
            return TimeToStrDay(time, "DATE_DAY2");
        }
        return TimeToStrHMS(time);
	}
	#endregion time

	public string AbilityCmp(int abilityNum)
	{
		// 5 gives "(↑5)", -3 gives "(↓3)" and 0 gives "(0)".
		if (0 < abilityNum) {
			return string.Format("(↑{0})", abilityNum.ToString());
		} else if (abilityNum < 0) {
			return string.Format("(↓{0})", (-abilityNum).ToString());
		}

		return "(0)";
	}
	public string GetPopupMessage(string popupStr, int type, long sellValue = 0)
	{
		// A sellValue of 0 puts the currency name into the template. Any other value puts in the
		// shortfall text from GetWalletString.
		if (sellValue == 0) {
			return string.Format(GetString(popupStr), GetWalletString((Define.ITEM_TYPE)type));
		} else {
			return string.Format(GetString(popupStr), GetWalletString((Define.ITEM_TYPE)type, sellValue));
		}
	}



	/// <summary>
	/// The second argument is itself a key and is translated before insertion. A call with a single
	/// string argument binds to this overload rather than the params one.
	/// </summary>
	public string GetPopupMessage(string popupStr, string arg1)
	{
		return string.Format(GetString(popupStr), GetString(arg1));
	}

	// The args are already display text and go into the template as they are.
	public string GetPopupMessage(string popupStr, params object[] args)
	{
		// A missing template key falls back to the key text, which string.Format then formats as
		// is.
		return string.Format(GetString(popupStr), args);
	}

	public string GetWalletString(Define.ITEM_TYPE type, long sellValue = 0)
	{
		// The shortfall is sellValue minus what the wallet holds. For gold, a price of 500 with
		// 320 held inserts 180 into the "p_goldcount" template. Types not listed return empty.
		WALLET_INFO walletInfo = GameGlobal.Instance().WalletInfo;

		switch (type)
		{
		case Define.ITEM_TYPE.ITEM_TYPE_CASH:
			{
				return sellValue == 0 ? GetString("p_1003") : string.Format(GetString("p_diacount"), sellValue - walletInfo.cash_p_value + walletInfo.cash_value);
			}
		case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
			{
				return sellValue == 0 ? GetString("p_1005") : string.Format(GetString("p_goldcount"), sellValue - walletInfo.gold_value);
			}
		case Define.ITEM_TYPE.ITEM_TYPE_JOY:
			{
				return sellValue == 0 ? GetString("p_1004") : string.Format(GetString("p_joycount"), sellValue - walletInfo.joy_value);
			}
		case Define.ITEM_TYPE.ITEM_TYPE_SOCIAL:
			{
				return sellValue == 0 ? GetString("p_1006") : string.Format(GetString("p_gpcount"), sellValue - walletInfo.social_value);
			}
		case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER:
			{
				return sellValue == 0 ? GetString("p_1001") : string.Format(GetString("p_powder"), sellValue - walletInfo.mystic_powder_value);
			}
		default:
			return string.Empty;
		}
	}

	public string NetworkExceptionString(string resultString)
	{
		// Server result codes are mapped to keys by prefix, so "fail" looks up "r_fail".
		return GetString(string.Format("r_{0}", resultString));
	}

	public string GetGoodsMaxInfo(int itemInfoID, int level, int transcendGrade, bool isTranscend = false)
	{
		// Builds two temporary goods with seq -1: one at the minimum exp for the given level and
		// one at the item's maximum exp. Their rate lists are compared to describe current versus
		// maximum values.
		USER_ITEM_GOODS goodsInfo1 = new USER_ITEM_GOODS();

		goodsInfo1.seq = -1;
		goodsInfo1.iteminfo_ID = itemInfoID;
		goodsInfo1.exp = Goods.LevelToExpMin(itemInfoID, level);

		Goods g1 = Goods.Create(goodsInfo1);

		USER_ITEM_GOODS goodsInfo2 = new USER_ITEM_GOODS();

		goodsInfo2.seq = -1;
		goodsInfo2.iteminfo_ID = itemInfoID;
		goodsInfo2.exp = Goods.MaxExp(itemInfoID);

		Goods g2 = Goods.Create(goodsInfo2);

		// The grade-6 transcend bonus is read without a ContainsKey check, while the requested
		// grade below is checked.
		int goodsTranscendGrade = DataManager.instance._goodsTranscendMap[6].increase_probability;
		
		int transcendAbilityValue = 0;
		if (DataManager.instance._goodsTranscendMap.ContainsKey(transcendGrade)) {
			transcendAbilityValue = DataManager.instance._goodsTranscendMap[transcendGrade].increase_probability;
		}

		// When there are two rates and the second is unchanged at max level, only the first rates
		// are shown (VAL1). Otherwise all four values are shown (VAL2). isTranscend adds the
		// grade-6 bonus to the maximum first rate.
		if (1 < g1._lstRate.Count) {
			if (g1._lstRate [1] == g2._lstRate [1]) {
				if (!isTranscend) {
					return Instance().GetSpecialString("GOODS_MAX_ENCHANT_VAL1", g1._lstRate [0] + transcendAbilityValue, g2._lstRate [0]);
				} else {
					return Instance().GetSpecialString("GOODS_MAX_ENCHANT_VAL1", g1._lstRate [0] + transcendAbilityValue, g2._lstRate [0] + goodsTranscendGrade);
				}
			} else {
				if (!isTranscend) {
					return Instance().GetSpecialString("GOODS_MAX_ENCHANT_VAL2", g1._lstRate [0], g1._lstRate [1], g2._lstRate [0], g2._lstRate [1]);
				} else {
					return Instance().GetSpecialString("GOODS_MAX_ENCHANT_VAL2", g1._lstRate [0], g1._lstRate [1], g2._lstRate [0] + goodsTranscendGrade, g2._lstRate [1]);
				}
			}
		} else {
			if (!isTranscend) {
				return Instance().GetSpecialString("GOODS_MAX_ENCHANT_VAL1", g1._lstRate [0] + transcendAbilityValue, g2._lstRate [0]);
			} else {
				return Instance().GetSpecialString("GOODS_MAX_ENCHANT_VAL1", g1._lstRate [0] + transcendAbilityValue, g2._lstRate [0] + goodsTranscendGrade);
			}
		}
	}

	public string GetGoodsDesc(int itemInfoID, int level, int transcendGrade, int transcendAbilityID = 0)
	{
		if (!DataManager.instance._itemGoodsMap.ContainsKey(itemInfoID)) {
			return string.Empty;
		}

		ITEM_GOODS itemGoods = DataManager.instance._itemGoodsMap[itemInfoID];
		// level is 1-based: level 1 reads rate[0]. The row holds comma-separated values for the
		// template.
		string strRate = itemGoods.rate[level - 1];

		string[] arrRate = strRate.Split(','); 
		if (arrRate == null) {
			return Instance().GetString(itemGoods.desc);
		}
				
		int eventAbilityValue = 0;
		// An active event buff found for grade + 2 at the current UTC time adds its stat value to
		// the first rate only.
		EVENT_GRADE_STAT_BUFF_INFO info = DataManager.instance.GetGoodsEventStatBuff(itemInfoID, itemGoods.grade+2, TimeManager.GetCurrntUTCTime());
		if(info != null) {
			eventAbilityValue = info.stat_value;
		}

		int transcendAbilityValue = 0;
			if (DataManager.instance._goodsTranscendMap.ContainsKey(transcendGrade)) {
			transcendAbilityValue = DataManager.instance._goodsTranscendMap[transcendGrade].increase_probability;
		}

		int abilityValue = 0;
		int transcendrAbilityValue2 = 0;
		// A transcend ability of type 1 adds to the first rate and type 2 to the second. For
		// example, rates "10,5" with event 2, grade bonus 3 and a type 2 ability of 1 show 15 and
		// 6.
		if (DataManager.instance._goodsTranscendAbilityMap.ContainsKey(transcendAbilityID)) {
			var goodsTranscendAbility = DataManager.instance._goodsTranscendAbilityMap[transcendAbilityID];
			if (goodsTranscendAbility.ability_type == 1) {
				abilityValue = goodsTranscendAbility.ability_value1;
			} else if (goodsTranscendAbility.ability_type == 2) {
				transcendrAbilityValue2 = goodsTranscendAbility.ability_value1;
			}
		}

		transcendAbilityValue += abilityValue;

		// The first two fields are parsed as integers, and the third and fourth are passed as
		// text. A row with more than four fields gives the translated description with no values.
		if (arrRate.Length == 1) {
			return Instance ().GetSpecialString (itemGoods.desc, int.Parse (arrRate [0]) + eventAbilityValue + transcendAbilityValue);
		} else if (arrRate.Length == 2) {
			return Instance ().GetSpecialString (itemGoods.desc, int.Parse (arrRate [0]) + eventAbilityValue + transcendAbilityValue, int.Parse (arrRate [1]) + transcendrAbilityValue2);
		} else if (arrRate.Length == 3) {
			return Instance ().GetSpecialString (itemGoods.desc, int.Parse (arrRate [0]) + eventAbilityValue + transcendAbilityValue, int.Parse (arrRate [1]) + transcendrAbilityValue2, arrRate [2]);
		} else if (arrRate.Length == 4) {
			return Instance ().GetSpecialString (itemGoods.desc, int.Parse (arrRate [0]) + eventAbilityValue + transcendAbilityValue, int.Parse (arrRate [1]) + transcendrAbilityValue2, arrRate [2], arrRate [3]);
		} else {
			return Instance().GetString(itemGoods.desc);
		}
	}

	/// <summary>
	/// Fills desc from the second script's arguments, chosen by that script's name, so at least two
	/// scripts must be present. "changeGrade" and "move" show the absolute value, so "-3" becomes
	/// 3. A "move" with "random" leaves desc unchanged.
	/// </summary>
	public void GetSkillNormalDesc(ref string desc, List<SKILL_SCRIPT> scriptList, bool useWhenDraw)
	{
		if (scriptList [1].name == "buff") {
			desc = string.Format (desc, scriptList [1].args [2]);
		} else if (scriptList[1].name == "donate" || scriptList[1].name == "receive") {
			if(scriptList[1].name == "donate" && scriptList[1].args.Length >= 3) {
				desc = string.Format (desc, scriptList [1].args [2]);
			} else {
				desc = string.Format (desc, scriptList [1].args [1]);
			}
		} else if (scriptList [1].name == "changeGrade") {
			int val = System.Convert.ToInt32 (scriptList [1].args [0]);
			desc = string.Format (desc, System.Math.Abs (val));
		} else if (scriptList [1].name == "move") {
			if (scriptList [1].args [0] != "random") {
				int val = System.Convert.ToInt32 (scriptList [1].args [0]);
				desc = string.Format (desc, System.Math.Abs (val));
			}
		} else if (useWhenDraw == true) {
			// changeOwner is formatted only for draw-time text, and only when the first script has
			// exactly four arguments.
			if (scriptList [1].name == "changeOwner") {
				if (scriptList [0].args.Length == 4) {
					desc = string.Format (desc, scriptList [0].args [3]);
				}
			}
		}
	}

	public string GetSkillCardDesc(ITEM_SKILLCARD skillInfo, int enchantAblityId = 0, bool isInGame = false, bool useWhenDraw = false, long timeLimit = 0)
	{
		// Draw-time text uses the second description key and the draw script list. Use-time text
		// first checks illusion expiry against timeLimit.
		string desc = useWhenDraw ? skillInfo.descStrID2 : skillInfo.descStrID;
		List<SKILL_SCRIPT> targetSkillScript = null;
		if (useWhenDraw) 
		{
			targetSkillScript = skillInfo.scriptListWhenDrawSkill;
		} 
		else 
		{
			// A timeLimit of zero or less means now. The same value goes to the use-restriction
			// lookup below.
			if (timeLimit <= 0) {
				timeLimit = TimeManager.GetCurrntUTCTime();
			}

			// A card with a positive illusionTime that has already passed shows the fixed expiry
			// text instead of its description.
			if (skillInfo.illusionTime > 0 && timeLimit > skillInfo.illusionTime) {
				return GetString ("illusionTimeLimitOver");
			}
		
			targetSkillScript = skillInfo.scriptListWhenUseSkill;
		}

		List<SKILL_USE_RESTRICTION> restrictionList = util.GetSkillUseRestriction (skillInfo, timeLimit);

		// ability
		int scriptAbilityValueOld = 0;
		int scriptAbilityIndex = -1;
		SKILL_SCRIPT abilityScript = null;
		// Enchant abilities of the buff-increase type add their value to the argument that the
		// description displays. The first script named buff, receive or donate is chosen, and the
		// index is 2 for buff, the last argument for receive, and 2 or 1 for donate depending on
		// its length. The change is written into the script objects themselves and undone at the
		// end of this method.
		if (0 < enchantAblityId) {
			SKILL_ENCHANT_ABILITY ability = DataManager.instance.GetSkillEnchantAbility (enchantAblityId);
			if (ability != null) {
				for (int loop = 0; loop < 2; loop++) {
					if (ability.abilityType [loop] == (int)Define.ABILITY_TYPE.ABILITY_SKILL_BUFF_INCREASE) {
						// Reset per ability slot so each slot searches the scripts afresh. Both
						// slots can land on the same script and argument.
						scriptAbilityIndex = -1;
						for(int i=0; i<targetSkillScript.Count; i++) {
							if (targetSkillScript[i].name == "buff") {
								scriptAbilityIndex = 2;
							} else if (targetSkillScript[i].name == "receive") {
								scriptAbilityIndex = targetSkillScript[i].args.Length - 1;
							} else if(targetSkillScript[i].name == "donate") {
								scriptAbilityIndex = 1;
								if(targetSkillScript[i].args.Length >= 3) {
									scriptAbilityIndex = 2;
								}
							}

							if (scriptAbilityIndex != -1) {
								// Running total of what was added. For example, arg "20" with
								// slots +5 and +3 reads "28" while formatting and is restored to
								// 20 at the end.
								scriptAbilityValueOld += ability.abilityValue [loop];

								abilityScript = targetSkillScript[i];
								abilityScript.args[scriptAbilityIndex] = (System.Convert.ToInt32 (abilityScript.args[scriptAbilityIndex]) + ability.abilityValue [loop]).ToString();
										
								break;
							}
						}
					}
				}
			}
		}

		string resultDesc = null;
		// In-game text scales percentages by the room's starting bet, read from RoomInfo, and
		// needs a "MainMessage" object carrying ingame_main.
		if(isInGame == true) {
			ingame_main game = GameObject.Find("MainMessage").GetComponent<ingame_main>();
			long roomBet = GameGlobal.Instance().RoomInfo.roomGameStart;
		
			if( skillInfo.type == (int)Define.SKILL_TYPE.DONATE_MONEY_BY_PERCENT ||
				skillInfo.type == (int)Define.SKILL_TYPE.DONATE_MONEY_BY_PERCENT_SOME ||
				skillInfo.type == (int)Define.SKILL_TYPE.DONATE_RANK_POINT_BY_PERCENT || 
				skillInfo.type == (int)Define.SKILL_TYPE.DONATE_POST_BY_PERCENT || 
				skillInfo.type == (int)Define.SKILL_TYPE.DONATE_POST_BY_PERCENT_MY_SPACE ||
				skillInfo.type == (int)Define.SKILL_TYPE.DONATE_TAX_MONEY_BY_PERCENT ||
				skillInfo.type == 68) 
			{
				// Percent of the bet: a bet of 10,000 with argument "30" gives 3000, formatted as
				// money without bare letters. Most of these types use the "{desc}_ingame" key
				// variant.
				long resultVal = (roomBet * System.Convert.ToInt64(targetSkillScript [1].args [2])) / 100;
				// In the SEASON_2014SUMMER season only the two types below produce text. The
				// others leave resultDesc null and use the template fallback further down.
				if (skillInfo.season == (int)Define.SKILL_SEASON.SEASON_2014SUMMER)
				{
					if (skillInfo.type == (int)Define.SKILL_TYPE.DONATE_RANK_POINT_BY_PERCENT)
					{
						resultDesc = string.Format(Instance().GetString(string.Format("{0}_ingame", desc), null), Instance().GetStringFromMoney(resultVal, false), targetSkillScript [1].args [2]);
					}
					else if (skillInfo.type == (int)Define.SKILL_TYPE.DONATE_MONEY_BY_PERCENT_SOME)
					{
						resultDesc = string.Format(Instance().GetString(string.Format("{0}", desc), null), Instance().GetStringFromMoney(resultVal, false));
					}
				}
				else
				{
					resultDesc = string.Format(Instance().GetString(string.Format("{0}_ingame", desc), null), Instance().GetStringFromMoney(resultVal, false));
				}
			}
			else if( skillInfo.type == (int)Define.SKILL_TYPE.RECEIVE_MONEY || 
				(useWhenDraw == true && targetSkillScript [1].name == "receive" && targetSkillScript [1].args [0] == "0") )  // 돈받기, 카드 구매하고 손에 들고 있을때 상대에게 돈 받기 
			{
				if( skillInfo.type == (int)Define.SKILL_TYPE.RECEIVE_MONEY && skillInfo.season == (int)Define.SKILL_SEASON.SEASON_2014SUMMER)
				{
					long resultVal = (roomBet * System.Convert.ToInt64(targetSkillScript [1].args [2])) / 100;
					resultDesc = string.Format(Instance().GetString(string.Format("{0}_ingame", desc), null), Instance().GetStringFromMoney(resultVal, false));
				}
				else
				{
					long resultVal = (roomBet * System.Convert.ToInt64(targetSkillScript [1].args [1])) / 100;
					resultDesc = string.Format(Instance().GetString(string.Format("{0}_ingame", desc), null), Instance().GetStringFromMoney(resultVal, false));
				}
			}
			else if( skillInfo.type == (int)Define.SKILL_TYPE.FREE_SHOPPING_BY_MONEY_AND_BLOCK) 
			{
				long resultVal = (roomBet * System.Convert.ToInt64(targetSkillScript [1].args [1])) / 100;
				long resultVal2 = (roomBet * System.Convert.ToInt64(targetSkillScript [1].args [2])) / 100;
				resultDesc = string.Format(Instance().GetString(string.Format("{0}_ingame", desc), null), Instance().GetStringFromMoney(resultVal, false), Instance().GetStringFromMoney(resultVal2, false));
			}
			else if( skillInfo.type == (int)Define.SKILL_TYPE.FREE_SHOPPING_BY_MONEY)
			{
				long resultVal = (roomBet * System.Convert.ToInt64(targetSkillScript [1].args [2])) / 100; 
				// The second value is the mini battle multiple from the running game, not derived
				// from the bet.
				resultDesc = string.Format(Instance().GetString(string.Format("{0}_ingame", desc), null), Instance().GetStringFromMoney(resultVal, false), game.RecentlyUseMiniBattleMultiple);
			}
			else if(skillInfo.type == (int)Define.SKILL_TYPE.DONATE_MONEY_BY_INCREASE_INVESTMENT) //!< 상대의 투자금만큼 +%만큼 뺏어온다.
			{
				// Here the percentage comes from the first use restriction instead of a script
				// argument.
				long tempInvestMoney = (roomBet * System.Convert.ToInt64(restrictionList[0].value) / 100);
				string resultInvestMoney = Instance().GetStringFromMoney(tempInvestMoney, false);
				
				resultDesc = string.Format(Instance().GetString(string.Format("{0}_ingame", desc), null), targetSkillScript[1].args[2], resultInvestMoney);
			}
			else if(skillInfo.type == (int)Define.SKILL_TYPE.CONSUME_SKILL_POINT_BY_PERCENT)
			{
				long resultVal = (roomBet * System.Convert.ToInt64(restrictionList[0].value)) / 100; 
				resultDesc = string.Format(Instance().GetString(string.Format("{0}_ingame", desc), null), Instance().GetStringFromMoney(resultVal, false));
			} 
			else if(skillInfo.type == (int)Define.SKILL_TYPE.CHANGE_NEXT_TURN_GRADE_FROM_BASE_MONEY)
			{
				ingame_main.Player _player = game.GetPlayer(game.CurrentMyPlayerID); 

				if(skillInfo.season == (int)Define.SKILL_SEASON.SEASON_2014SUMMER)
				{
					// Inserts the script value and how many times the current player has passed
					// the start block.
					resultDesc = string.Format(Instance().GetString(string.Format("{0}", desc), null), targetSkillScript[1].args[2], _player.PlayInfo._countOfPassStartBlock);
				}
				else
				{
					resultDesc = string.Format(Instance().GetString(string.Format("{0}_ingame", desc), null), targetSkillScript[1].args[2], _player.PlayInfo._countOfPassStartBlock);
				}
			}		
			else if(skillInfo.type == (int)Define.SKILL_TYPE.DONATE_TAX_MONEY_BASE_RECENTLY_AMOUNT_OF_LOSSES)
			{
				long _percent = System.Convert.ToInt64(targetSkillScript[1].args[1]);
				long _recenlyLossMoney = game.GetPlayer(game.CurrentMyPlayerID).PlayInfo._recentlyLoseMoney;
				// Percent of the player's most recent loss instead of the bet: a loss of 5000 at
				// 20 percent gives 1000.
				long _resultMoney = ((_recenlyLossMoney * _percent) /100);  
				resultDesc = string.Format(Instance().GetString (string.Format("{0}_ingame", desc), null), _percent, Instance().GetStringFromMoney(_resultMoney, false));
			}
			else if(skillInfo.type == (int)Define.SKILL_TYPE.DONATE_MONEY_BY_TARGET_TRIP_COST_DISCOUNT) 
			{
				int gradeValue = System.Convert.ToInt32 (targetSkillScript [1].args [2]);
				int moneyValue = System.Convert.ToInt32 (targetSkillScript [1].args [3]);
				// These trip-cost types use the plain description key and insert raw integers, not
				// money text.
				resultDesc = string.Format (Instance().GetString (desc, null), gradeValue, moneyValue);
			}
			else if(skillInfo.type == (int)Define.SKILL_TYPE.DONATE_MONEY_ONCE_TARGET_TRIP_COST_DISCOUNT) 
			{
				int moneyValue = System.Convert.ToInt32 (targetSkillScript [0].args [1]);
				resultDesc = string.Format (Instance().GetString (desc, null), moneyValue);
			}
			else if(skillInfo.type == (int)Define.SKILL_TYPE.DONATE_CURRUNT_COST_BECAUSE_CURRUNT_POS) 
			{
				int moneyValue1 = System.Convert.ToInt32 (targetSkillScript [2].args [1]);
				int moneyValue2 = System.Convert.ToInt32 (targetSkillScript [2].args [2]);
				resultDesc = string.Format (Instance().GetString (desc, null), moneyValue1, moneyValue2);
			}
		}

		// Reached outside a game or for types not handled above. The template is formatted only
		// when it contains "{". Each numbered type takes its values from fixed script and argument
		// positions.
		if (resultDesc == null) {
			resultDesc = GetString (desc);

			if (resultDesc.IndexOf ('{') != -1) {
				if (useWhenDraw == false) {
					if (skillInfo.type == 16 || skillInfo.type == 17 || skillInfo.type == 100) {
						resultDesc = string.Format(resultDesc, targetSkillScript[0].args[1]);
					} else if (skillInfo.type == 35 || skillInfo.type == 24 || skillInfo.type == 46 
						|| skillInfo.type == 69 || skillInfo.type == 80 || skillInfo.type == 86 
						|| skillInfo.type == 98 || skillInfo.type == 107 || skillInfo.type == 132 
						|| skillInfo.type == 139 || skillInfo.type == 141 || skillInfo.type == 142 
						|| skillInfo.type == 165 || skillInfo.type == 173) {
						resultDesc = string.Format(resultDesc, targetSkillScript [1].args [1]);
					} else if (skillInfo.type == (int)Define.SKILL_TYPE.DONATE_POST_BY_PERCENT 
						|| skillInfo.type == 68 
						|| skillInfo.type == (int)Define.SKILL_TYPE.FREE_SHOPPING_BY_MONEY 
						|| skillInfo.type == 127) 
					{
						// Type 68 in the 2014 summer season shows two values; the other types in
						// this group show one.
						if (skillInfo.type == 68 && skillInfo.season == (int)Define.SKILL_SEASON.SEASON_2014SUMMER)
						{
							resultDesc = string.Format(resultDesc, targetSkillScript[1].args[1], targetSkillScript[1].args[2]);
						}
						else
						{
							resultDesc = string.Format(resultDesc, targetSkillScript[1].args[2]);
						}
					} else if (skillInfo.type == 39 || skillInfo.type == 77 || skillInfo.type == 140) 
					{
						resultDesc = string.Format(resultDesc, restrictionList[0].value);
					}
					else if(skillInfo.type == (int)Define.SKILL_TYPE.FREE_SHOPPING_BY_MONEY_AND_BLOCK 
						|| skillInfo.type == 102 || skillInfo.type == 110 || skillInfo.type == 130 
						|| skillInfo.type == 137 || skillInfo.type == 149 || skillInfo.type == 151 
						|| skillInfo.type == 198) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[1].args[1], targetSkillScript[1].args[2]);
					}
					else if(skillInfo.type == (int)Define.SKILL_TYPE.DONATE_MONEY_BY_INCREASE_INVESTMENT) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[1].args[2], restrictionList[0].value);
					} 
					else if(skillInfo.type == (int)Define.SKILL_TYPE.CONSUME_SKILL_POINT_BY_PERCENT || skillInfo.type == (int)Define.SKILL_TYPE.CALCULATE_HOOKED_SKILL_USER) 
					{
						resultDesc = string.Format(resultDesc, restrictionList[0].value);
					}
					else if(skillInfo.type == (int)Define.SKILL_TYPE.DONATE_MONEY_BY_ROLLED_INDEX) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[3].args[2]);
					}
					else if(skillInfo.type == 128 || skillInfo.type == 176) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[2].args[1]);
					}
					else if(skillInfo.type == 129) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[0].args[3], targetSkillScript[1].args[2]);
					}
					else if(skillInfo.type == 153) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[1].args[1], targetSkillScript[3].args[1]);
					}
					else if(skillInfo.type == 161) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[2].args[1], targetSkillScript[2].args[2]);
					}
					else if(skillInfo.type == 164) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[3].args[1]);
					}
					else if(skillInfo.type == 167) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[2].args[2]);
					}
					else if(skillInfo.type == (int)Define.SKILL_TYPE.DONATE_FROM_TARGET_INFO) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[1].args[3]);
					}
					else if(skillInfo.type == (int)Define.SKILL_TYPE.RECEIVE_MONEY && skillInfo.season == (int)Define.SKILL_SEASON.SEASON_2014SUMMER)
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[1].args[2]);
					}
					else if(skillInfo.type == 181) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[1].args[1]);
					}
					else if(skillInfo.type == (int)Define.SKILL_TYPE.DOBLE_ATTACK_RAND_ONE) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[1].args[3], targetSkillScript[1].args[2], restrictionList[0].value);
					}						
					else if(skillInfo.type == 183) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[0].args[1], targetSkillScript[1].args[2]);
					}
					else if(skillInfo.type == 184) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[1].args[2], targetSkillScript[1].args[4]);
					}
					else if(skillInfo.type == 188) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[1].args[1], targetSkillScript[1].args[2]);
					}
					else if(skillInfo.type == 192) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[1].args[2], targetSkillScript[1].args[1]);
					}
					else if(skillInfo.type == 193) 
					{
						resultDesc = string.Format(resultDesc, targetSkillScript[1].args[1], targetSkillScript[1].args[2], targetSkillScript[2].args[2]);
					}
                    else if (skillInfo.type == (int)Define.SKILL_TYPE.DONATE_MONEY_BY_BATTLE_COUNT)
                    {
                        int battleValue = System.Convert.ToInt32(targetSkillScript[1].args[2]);
                        // The stored value is negated for display, so "-2" shows as 2.
                        resultDesc = string.Format(resultDesc, -battleValue);
                    }
                    else if(skillInfo.type == (int)Define.SKILL_TYPE.DONATE_MONEY_BY_TARGET_TRIP_COST_DISCOUNT) 
					{
						int gradeValue = System.Convert.ToInt32 (targetSkillScript [1].args [2]);
						int moneyValue = System.Convert.ToInt32 (targetSkillScript [1].args [3]);
						resultDesc = string.Format (resultDesc, gradeValue, moneyValue);
					}
					else if(skillInfo.type == (int)Define.SKILL_TYPE.DONATE_MONEY_ONCE_TARGET_TRIP_COST_DISCOUNT) 
					{
						int moneyValue = System.Convert.ToInt32 (targetSkillScript [0].args [1]);
						resultDesc = string.Format (resultDesc, moneyValue);
					}
					else if(skillInfo.type == (int)Define.SKILL_TYPE.DONATE_CURRUNT_COST_BECAUSE_CURRUNT_POS) 
					{
						int moneyValue1 = System.Convert.ToInt32 (targetSkillScript [2].args [1]);
						int moneyValue2 = System.Convert.ToInt32 (targetSkillScript [2].args [2]);
						resultDesc = string.Format (resultDesc, moneyValue1, moneyValue2);
					}
					else
					{
						// Types with no entry of their own fall back to GetSkillNormalDesc, which
						// picks values by script name.
						GetSkillNormalDesc(ref resultDesc, targetSkillScript, false);
					}
				} else {
					// Draw-time text always goes through GetSkillNormalDesc with the draw flag
					// set.
					GetSkillNormalDesc(ref resultDesc, targetSkillScript, true);
				}
			}
		}

		// Removes what the enchant loop added, so the card's script arguments return to their
		// table values for later calls.
		if (0 < scriptAbilityValueOld) {
			int ability = System.Convert.ToInt32 (abilityScript.args [scriptAbilityIndex]) - scriptAbilityValueOld;
			abilityScript.args [scriptAbilityIndex] = ability.ToString ();    											
		}

		return resultDesc;
	}

	public string GetItemTypeNameIndex(Define.ITEM_TYPE itemType, bool isMail, int itemInfoID = -1) 
	{
        // Returns a string key, not translated text. For table-backed types isMail chooses the
        // mail name key. Missing entries fall back to a generic key, to empty, or for channel
        // tickets to the literal "0". Types not listed return empty.
        string resultString = string.Empty;

        switch (itemType)
		{
		case Define.ITEM_TYPE.ITEM_TYPE_CASH:            resultString = "s1978" ; break; // 캐시
		case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:          resultString = "s1978" ; break; // 캐시
		case Define.ITEM_TYPE.ITEM_TYPE_GOLD:            resultString = "s1979" ; break; // 골드
		case Define.ITEM_TYPE.ITEM_TYPE_JOY:             resultString = "s1980" ; break; // 조이
		case Define.ITEM_TYPE.ITEM_TYPE_DUST:			 resultString = "s1981" ; break; // 주사위 가루

		case Define.ITEM_TYPE.ITEM_TYPE_SOCIAL:          resultString = "s1982" ; break; // gp
		case Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT:   resultString = "s2457" ;  break; // 마일리지
        case Define.ITEM_TYPE.ITEM_TYPE_SKILLMIX_MILEAGE_POINT: resultString = "SKILLMIX_MILEAGE_NAME"; break;
		case Define.ITEM_TYPE.ITEM_TYPE_CHARACTER:

			if (DataManager.instance._itemCharacterMap.ContainsKey(itemInfoID)) {
				resultString = DataManager.instance._itemCharacterMap [itemInfoID].nameIndex;
			} else {
				resultString = "s1983"; // 캐릭터
			}
			break;

		case Define.ITEM_TYPE.ITEM_TYPE_DICE:

			if (DataManager.instance._itemDiceMap.ContainsKey(itemInfoID)) {
				resultString = DataManager.instance._itemDiceMap [itemInfoID].nameIndex;
			} else {
				resultString = "s1984"; // 주사위
			}
			break;

		case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER:
			{
				resultString = "s1290" ; 
			} break; // 금가루

		case Define.ITEM_TYPE.ITEM_TYPE_TOPAZ:
			{
				resultString = "ITEM_TYPE_TOPAZ";
			} break;

        case Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET:

            if (DataManager.instance._itemGoodsTicketMap.ContainsKey(itemInfoID))
            {
                if (isMail)
                    resultString = DataManager.instance._itemGoodsTicketMap[itemInfoID].mail_NameStringIndex;
                else
                    resultString = DataManager.instance._itemGoodsTicketMap[itemInfoID].nameStringIndex;
            }
            else
            {
                resultString = "ITEM_TYPE_GOODS_TICKET";
            }
            break;

		case Define.ITEM_TYPE.ITEM_TYPE_GOODS:

			if (DataManager.instance._itemGoodsMap.ContainsKey(itemInfoID)) {
				if (isMail) {
					resultString = DataManager.instance._itemGoodsMap [itemInfoID].mail_NameStringIndex;
				} else {
					resultString = DataManager.instance._itemGoodsMap[itemInfoID].name;
				}
			}

			break;
		case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD:
			
			// An id of -1 means no particular card and gives the generic card key.
			if (itemInfoID == -1) {
				resultString = "s1985"; // 일반 카드
			} else if (DataManager.instance._itemSkillCardMap.ContainsKey(itemInfoID)) {
				if (isMail) {
					resultString = DataManager.instance._itemSkillCardMap [itemInfoID].mail_NameStringIndex;
				} else {
					resultString = DataManager.instance._itemSkillCardMap [itemInfoID].nameStrID;
				}
			} else {
				resultString = "s1985"; // 일반 카드
			}
			
			break;

		case Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET:

			if (DataManager.instance._itemCharacterTicketMap.ContainsKey (itemInfoID)) {
				if (isMail) {
					resultString = DataManager.instance._itemCharacterTicketMap [itemInfoID].mail_NameStringIndex;
				} else {
					resultString = DataManager.instance._itemCharacterTicketMap [itemInfoID].nameStringIndex;
				}
			}
			break;

		case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET:

			if (DataManager.instance._itemSkillcardTicketMap.ContainsKey (itemInfoID)) {
				if (isMail) {
					resultString = DataManager.instance._itemSkillcardTicketMap [itemInfoID].mail_NameStringIndex;
				} else {
					resultString = DataManager.instance._itemSkillcardTicketMap [itemInfoID].nameStringIndex;
				}
			}
			break;
		
		case Define.ITEM_TYPE.ITEM_TYPE_INSTANCE:
			
			if (!DataManager.instance._itemInstanceMap.ContainsKey(itemInfoID)) {
				resultString = "s1988"; // 맵
			} else if (isMail) {
				resultString = DataManager.instance._itemInstanceMap [itemInfoID].mail_NameStringIndex;
			} else {
				resultString = DataManager.instance._itemInstanceMap [itemInfoID].nameStringIndex;
			}
			
			break;
		
		case Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST_TICKET:
			
			if (!DataManager.instance._itemDiceDustTicketMap.ContainsKey (itemInfoID)) {
				resultString = "s1989"; // 더스트 뽑기
			} else if (isMail) {
				resultString = DataManager.instance._itemDiceDustTicketMap [itemInfoID].mail_NameStringIndex;
			} else {
				resultString = DataManager.instance._itemDiceDustTicketMap [itemInfoID].nameStringIndex;
			}
			
			break;
		
		case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_MIX:
			
			if (!DataManager.instance._itemskillcardMixMap.ContainsKey(itemInfoID)) {
				resultString = "s1990"; // 스킬카드 조합
			} else {
				// Skill card mixes, nickname changes, time boxes and enchant tickets ignore isMail
				// and always return one fixed field.
				resultString = DataManager.instance._itemskillcardMixMap [itemInfoID].mail_NameStringIndex;
			}
			
			break;
		
			case Define.ITEM_TYPE.ITEM_TYPE_PACKAGE:
				resultString = "s1991"; // 패키지
				break;
			
			case Define.ITEM_TYPE.ITEM_TYPE_DAY_PASS:
				resultString = "s1992"; // 데이 패스
				break;

			case Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME:
					
				if (!DataManager.instance._itemChangeNickNameMap.ContainsKey(itemInfoID)) {
					resultString = "s1993"; // 닉네임 변경권
				} else {
					resultString = DataManager.instance._itemChangeNickNameMap [itemInfoID].mail_NameStringIndex;
					break;
				}
				break;
			
			case Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST:
				
				if (!DataManager.instance._itemDiceDustMap.ContainsKey (itemInfoID)) {
					resultString = "s1994"; // 더스트
				} else if (isMail) {
					resultString = DataManager.instance._itemDiceDustMap [itemInfoID].mail_NameStringIndex;
				} else {
					resultString = DataManager.instance._itemDiceDustMap [itemInfoID].nameIndex;
				}
				
				break;

			case Define.ITEM_TYPE.ITEM_TYPE_CHANNEL_TICKET:
				
				if (!DataManager.instance._itemChannelTicketMap.ContainsKey(itemInfoID)) {
					return "0";
				} else {
					if (isMail) {
						resultString = DataManager.instance._itemChannelTicketMap [itemInfoID].mail_NameStringIndex;
					} else {
						resultString = DataManager.instance._itemChannelTicketMap [itemInfoID].nameStringIndex;
					}
				}

				break;
			case Define.ITEM_TYPE.ITEM_TYPE_RANDOM_BOX:
				
				if (!DataManager.instance._itemRandomBoxtMap.ContainsKey (itemInfoID)) {
					resultString = string.Empty;
				} else if (isMail) {
					resultString = DataManager.instance._itemRandomBoxtMap [itemInfoID].mail_NameStringIndex;
				} else {
					resultString = DataManager.instance._itemRandomBoxtMap [itemInfoID].nameIndex;
				}
				
				break;

			case Define.ITEM_TYPE.ITEM_TYPE_CRAFT:
				
				if (!DataManager.instance._item_craft_map.ContainsKey (itemInfoID)) {
					resultString = string.Empty;
				} else if (isMail) {
					resultString = DataManager.instance._item_craft_map [itemInfoID].mail_NameStringIndex;
				} else {
					resultString = DataManager.instance._item_craft_map [itemInfoID].nameIndex;
				}
				break;
				
			case Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX:
				
				if (!DataManager.instance._itemTimeBoxMap.ContainsKey (itemInfoID)) {
					resultString = string.Empty;
				} else {
					resultString = DataManager.instance._itemTimeBoxMap [itemInfoID].itemName;
				}
				
				break;
				
			case Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX:
				
				if (!DataManager.instance._itemSelectionBoxMap.ContainsKey (itemInfoID)) {
					resultString = string.Empty;
				} else if (isMail) {
					resultString = DataManager.instance._itemSelectionBoxMap [itemInfoID].mail_NameStringIndex;
				} else {
					resultString = DataManager.instance._itemSelectionBoxMap [itemInfoID].nameIndex;
				}
				
				break;

			case Define.ITEM_TYPE.ITEM_TYPE_DROP_REWARD:
				resultString = DataManager.instance._drop_reward_ui_info.item_name;
				break;

			case Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_MATERIAL:
				
				if (DataManager.instance.GetSkillEnchantMaterial(itemInfoID) == null) {
					resultString = string.Empty;
				} else if (isMail) {
					resultString = DataManager.instance.GetSkillEnchantMaterial(itemInfoID).mailStringIndex;
				} else {
					resultString = DataManager.instance.GetSkillEnchantMaterial(itemInfoID).nameStringIndex;
				}	
				break;

			case Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_TICKET:

				if (DataManager.instance.GetItemSkillEnchantTicket(itemInfoID) == null) {
					return string.Empty;
				} else {
					resultString = DataManager.instance.GetItemSkillEnchantTicket(itemInfoID).mailStringIndex;
				}
				break;
		}

        return resultString;
	}

	string GetItemTypeOriginalName(Define.ITEM_TYPE itemType, int itemInfoID = -1)
	{
		// Translates the plain name key. An empty key gives an empty string instead of a lookup.
		string nameIndex = Instance().GetItemTypeNameIndex(itemType, false, itemInfoID);

		if(string.IsNullOrEmpty(nameIndex))
			return string.Empty;

		return GetString (nameIndex);
	}

	public string GetItemTypeString(Define.ITEM_TYPE itemType, int itemInfoID = -1)
	{
		// Goes through GetDisplayString so keys containing "##" tokens are expanded. The count
		// stays -1, so any COUNT token prints nothing.
		string nameIndex = GetItemTypeNameIndex(itemType, false, itemInfoID);
		if(string.IsNullOrEmpty(nameIndex))
			return string.Empty;

		return GetDisplayString(nameIndex, (int)itemType, itemInfoID);
	}

	public string GetAbilityName(Define.ABILITY_TYPE abilityType)
	{
		// The key is built from the enum's number, e.g. "ability_name_3". GetAbilityDesc uses the
		// "ability_desc_" prefix the same way.
		return GetString(string.Format("ability_name_{0}", (int)abilityType));
	}

	public string GetAbilityDesc(Define.ABILITY_TYPE abilityType)
	{
		return GetString(string.Format("ability_desc_{0}", (int)abilityType));
	}

	public string GetLowWalletMessage(Define.ITEM_TYPE type, bool isJoymall = false)
	{
		switch (type) 
		{
		case Define.ITEM_TYPE.ITEM_TYPE_CASH:
			{
				return string.Format ("{0}\n{1}", GetString ("r_low_cash"), GetString ("s_buy_popup"));
			}
		case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:
			{
				return string.Format("{0}\n{1}", GetString ("r_low_cash"), GetString ("s_buy_popup"));
			}
		case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
			{
				return string.Format ("{0}\n{1}", GetString ("r_low_gold"), GetString ("s_buy_popup"));
			}
		case Define.ITEM_TYPE.ITEM_TYPE_TOPAZ:
			{
				return string.Format ("{0}\n{1}", GetString ("LOW_TOPAZ_POINT"), GetString ("s_buy_popup"));
			}
		case Define.ITEM_TYPE.ITEM_TYPE_JOY:
			{
				if(isJoymall == true)
					return GetString("r_low_joy2");
				else
					return GetString("r_low_joy");
			}
		case Define.ITEM_TYPE.ITEM_TYPE_SOCIAL:
			{
				// Entry 7 of the global data list holds a time in seconds that is shown in whole
				// hours: 7200 gives 2.
				long capsuleTime = DataManager.instance._globalDataList [7].value;

				long timerValue = capsuleTime / 3600;

				return GetSpecialString ("Time_Capsule21", timerValue);
			}
		case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER:
			{
				return GetString ("ERROR_LOW_POWDER_MALL");
			}
		case Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT: 
			{
				return GetString ("LOW_MILEAGE_POINT");
			}
			
		default:
			return string.Empty;
		}
	}

	public string GetProductName(int productID)
	{
		// The name key is expanded by GetDisplayString with the product's reward info, so tokens
		// can insert the reward's name and count.
		if (DataManager.instance._shopInfoMap.ContainsKey(productID) == false)
		{
			return string.Empty;
		}

		SHOP_INFO info = DataManager.instance._shopInfoMap[productID];

		return GetDisplayString(info.nameIndex, info.rewardItemInfo);
	}
	public string GetTopazName(int productID)
	{
		// Topaz, wallet and recommend malls are two-level maps, and only the inner map under key 0
		// is searched.
		if(DataManager.instance._topazMallMap.ContainsKey(0) == false || 
		   DataManager.instance._topazMallMap[0].ContainsKey(productID) == false)
		{
			return string.Empty;
		}
    
        ALL_MALL_INFO info = DataManager.instance._topazMallMap[0][productID];
    
		return GetDisplayString(info.nameIndex, info.rewardItemInfo);
	}

	public string GetWalletName(int productID)
	{
		if(DataManager.instance._walletMallMap.ContainsKey(0) == false || 
		   DataManager.instance._walletMallMap[0].ContainsKey(productID) == false)
		{
			return string.Empty;
		}
		
		WALLET_MALL_INFO info = DataManager.instance._walletMallMap[0][productID];
		
		// Wallet products carry the reward type and amount directly, and pass -1 as the item id.
		return GetDisplayString(info.nameIndex, info.rewardItemType, -1, info.rewardItemValue);
	}

	public string GetRecommendName(int productID)
	{
		if(DataManager.instance._recommendMallMap.ContainsKey(0) == false || 
		   DataManager.instance._recommendMallMap[0].ContainsKey(productID) == false)
		{
			return string.Empty;
		}
		
		ALL_MALL_INFO info = DataManager.instance._recommendMallMap[0][productID];
		
		return GetDisplayString(info.nameIndex, info.rewardItemInfo);
	}

        public string GetItemCountString(REWARD_ITEM_INFO info, bool isMailType = false)
	{
        // Unpacks the reward record into the main overload.
        return GetItemCountString((Define.ITEM_TYPE)info.reward_ItemType, info.reward_iteminfo_value, info.reward_iteminfoID, isMailType);
	}

        public string GetItemCountString(Define.ITEM_TYPE type, long value, int itemInfoID = -1, bool isMailType = false)
	{
		// "##COUNT" is appended when absent, so the result always ends with the count part. Gold
		// key "s1979" becomes "s1979##COUNT", giving the gold name followed by " 1,000". An empty
		// key leaves only the count.
		string nameIndex = GetItemTypeNameIndex(type, isMailType, itemInfoID);
		
		//The "count" keyword included save value in the index.
		if(!nameIndex.Contains("##COUNT")) {
			nameIndex = nameIndex + "##COUNT";
		}

        // For dice dust tickets the displayed count is replaced by the value of the first entry in
        // the ticket's probability list.
        if (type == Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST_TICKET) {
			if(DataManager.instance._itemDiceDustTicketMap.ContainsKey(itemInfoID)) {
                ITEM_DICE_DUST_TICKET idInfo = DataManager.instance._itemDiceDustTicketMap[itemInfoID];
				if(DataManager.instance._diceDustValueProbabilityMap.ContainsKey(idInfo.probability_value)) {
					List<DICE_DUST_VALUE_PROBABILITY> tempList = DataManager.instance._diceDustValueProbabilityMap[idInfo.probability_value];
					value = tempList[0].value;
				}
			}
		}

		return GetDisplayString(nameIndex, (int)type, itemInfoID, value);
	}

    public string GetItemCountString(Define.ITEM_TYPE type, long value, int itemInfoID, int grade)
    {
        StringBuilder sb = new StringBuilder();

        // Only characters produce text: name plus formatted count. Every other type returns an
        // empty string.
        if (type == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
        {
            sb.Append(GetItemTypeOriginalName(type, itemInfoID));

            string countStr = value.ToString("N0", ResourceManager.GetCultureInfo());

            sb.Append(string.Format(GetFormatString(type), countStr));
        }

        return sb.ToString();
    }

    public string GetVipBenefitDesc(VipRewardsInfo info, int vipGrade)
    {
        // vipGrade is 1-based: grade 1 reads _vipInfoList[0]. An enabled benefit uses the normal
        // key and a locked one uses the disabled key.
        VIP_INFO vipInfo = DataManager.instance._vipInfoList[vipGrade - 1];

        bool isEnabled = util.IsVipRewardEnabled(info.vip_reward_type, vipGrade);
        
        string descFormat = isEnabled ?
            GetString(info.reward_desc_index) :
            GetString(info.reward_desc_index_disable);

		// Formatting errors are caught and logged, and the method then returns empty. Reward types
		// with no case also return empty.
		try
		{
            switch (info.vip_reward_type)
            {
                case VIP_REWARD_TYPE.FREE_CHARGE_JOY:
                    return string.Format(descFormat, vipInfo.freeChargeCount);
                case VIP_REWARD_TYPE.SHIELD_JOY:
                    return string.Format(descFormat, vipInfo.joyShieldCount);
                case VIP_REWARD_TYPE.RECOVERY_JOY:
                    return string.Format(descFormat, vipInfo.joyRecoveryCount);
                case VIP_REWARD_TYPE.TRESURE_CUBE:
                    return string.Format(descFormat, TimeToStrHourMin(vipInfo.discountChargeTime_dice));
                case VIP_REWARD_TYPE.CHARACTER_ENCHANT_DISCOUNT:
                    return string.Format(descFormat, vipInfo.discountEnchant_character);
                case VIP_REWARD_TYPE.DICE_ENCHANT_DISCOUNT:
                    return string.Format(descFormat, vipInfo.discountEnchant_dice);
                case VIP_REWARD_TYPE.DICE_DUST_DRAW:
                    return descFormat;
                case VIP_REWARD_TYPE.SKILLCARD_DECK_INCREASE:
                    return string.Format(descFormat, vipInfo.skillcardDeckCount);

                case VIP_REWARD_TYPE.START_ITEM_RELEASE_LOCK:
                    if (isEnabled)
                    {
                        // The benefit names the fourth start item. A non-positive id, or a locked
                        // benefit, shows the template unformatted.
                        int instanceItemInfoID = vipInfo.instanceItem[3].iteminfoID_instance;
                        if (instanceItemInfoID > 0)
                        {
                            ITEM_INSTANCE itemInfo = DataManager.instance._itemInstanceMap[instanceItemInfoID];
                            string itemName = GetString(itemInfo.nameIndex);
                            return string.Format(descFormat, itemName);
                        }
                        return descFormat;
                    }
                    return descFormat;
                    
                case VIP_REWARD_TYPE.GIFT_POINT:
                    return string.Format(descFormat, vipInfo.extraTimeboxGPCount);

                case VIP_REWARD_TYPE.DAYILY_REWARD:
                case VIP_REWARD_TYPE.DAYILY_STAMP:
                case VIP_REWARD_TYPE.GEM_PURCHASE_BONUS:
                case VIP_REWARD_TYPE.JOYMALL:
                case VIP_REWARD_TYPE.BUY_JOY:
                case VIP_REWARD_TYPE.VIP_CHARACTER_DRAW_RELEASE_LOCK:
                case VIP_REWARD_TYPE.VIP_SKILLCARD_DRAW_RELEASE_LOCK:
                case VIP_REWARD_TYPE.VIP_GOODS_DRAW_RELEASE_LOCK:
                    return string.Format(descFormat, util.GetVipDispLevel(vipGrade));

                case VIP_REWARD_TYPE.ONEDAY_FREE_CHARACTER:
                    return string.Format(descFormat, vipInfo.vipPrivilege[0].count);
                case VIP_REWARD_TYPE.ONEDAY_FREE_SKILL:
                    return string.Format(descFormat, vipInfo.vipPrivilege[1].count);
                case VIP_REWARD_TYPE.ONEDAY_FREE_GOODS:
                    return string.Format(descFormat, vipInfo.vipPrivilege[2].count);
                
                case VIP_REWARD_TYPE.HIGHLIGHT_CHATTING_NAME:
                    return descFormat;

                case VIP_REWARD_TYPE.USER_FRAME:
                    return string.Format(descFormat, vipInfo.vip_uiframe_grade); 
            }
		}
		catch(Exception err)
		{
			MLog.LogError(err.ToString());
		}

        return string.Empty;
    }

    public string GetMissionMegaphoneStr(string nickName, MissionInfo info)
    {
        // Returns null when the mission has no megaphone template. Every branch fills the same
        // four slots: nickname, item name with grade, mission description and reward text using
        // mail names.
        if (string.IsNullOrEmpty(info.mission_megaphone))
        {
            return null;
        }

        string megaphoneStr = null;

        if (info.complete.key == Define.MISSION_LOG_TYPE.MLT_SKILL_CARD_STAR_GRADE_FOR_MEGAPHONE)
        {
            ITEM_SKILLCARD skillInfo;
            // A failed item lookup logs the mission and returns null, so no message is sent.
            if (!DataManager.instance.GetItemInfo(info.optionValue_sender_megaphone, out skillInfo))
            {
                MLog.LogError("Event Mission SkillCardType Not Find SkilID:" + info.optionValue_sender_megaphone + ", mission seq: " + info.mission_seq + ", nick: " + nickName);
                return null;
            }

            // Skill card grades above 6 are shown as 6.
            int gradeNum = skillInfo.level >= 6 ? 6 : skillInfo.level;

            string msgSkillInfo = GetSpecialString("MISSION_NAME_GRADE", GetString(skillInfo.nameStrID), gradeNum);

            string msgMissionMystery = GetString(info.mission_desc);

            string msgReward = GetItemCountString(info.reward, true);

            megaphoneStr = GetSpecialString(info.mission_megaphone, nickName, msgSkillInfo, msgMissionMystery, msgReward);
        }
        else if (info.complete.key == Define.MISSION_LOG_TYPE.MLT_SKILL_CARD_TYPE)
        {
            ITEM_SKILLCARD skillInfo;
            if (!DataManager.instance.GetItemInfo(info.complete.iValue, out skillInfo))
            {
                MLog.LogError("Event Mission SkillCardType Not Find SkilID:" + info.complete.value + ", mission seq: " + info.mission_seq);
                return null;
            }

            int gradeNum = skillInfo.level >= 6 ? 6 : skillInfo.level;

            string msgSkillInfo = GetSpecialString("MISSION_NAME_GRADE", GetString(skillInfo.nameStrID), gradeNum);

            string msgMissionMystery = GetString(info.mission_desc);

            string msgReward = GetItemCountString(info.reward, true);

            
            megaphoneStr = GetSpecialString(info.mission_megaphone, nickName, msgSkillInfo, msgMissionMystery, msgReward);
        }
        else if (info.complete.key == Define.MISSION_LOG_TYPE.MLT_DICE_TYPE_AND_GRADE)
        {
            ITEM_DICE diceInfo;
            if (!DataManager.instance.GetItemInfo(info.complete.iValue, out diceInfo))
            {
                MLog.LogError("Fail Mission DiceTypeAndGrade:" + info.complete.iValue + ", mission seq: " + info.mission_seq);
                return null;
            }

            // Dice grades are shown one higher than the stored value.
            string msgDiceInfo = GetSpecialString("MISSION_NAME_GRADE", GetString(diceInfo.nameIndex), info.completeExt + 1);

            string msgMissionMystery = GetString(info.mission_desc);

            string msgReward = GetItemCountString(info.reward, true);

            megaphoneStr = GetSpecialString(info.mission_megaphone, nickName, msgDiceInfo, msgMissionMystery, msgReward);
        }
        else if (info.complete.key == Define.MISSION_LOG_TYPE.MLT_DICE_MIN_STAR_GRADE_FOR_MEGAPHONE)
        {
            ITEM_DICE diceInfo;
            if (!DataManager.instance.GetItemInfo(info.optionValue_sender_megaphone, out diceInfo))
            {
                MLog.LogError("Fail Mission DiceTypeAndGrade:" + info.optionValue_sender_megaphone + ", mission seq: " + info.mission_seq);
                return null;
            }
            
            string msgDiceInfo = GetSpecialString("MISSION_NAME_GRADE", GetString(diceInfo.nameIndex), info.complete.iValue + 1);

            string msgMissionMystery = GetString(info.mission_desc);

            string msgReward = GetItemCountString(info.reward, true);

            megaphoneStr = GetSpecialString(info.mission_megaphone, nickName, msgDiceInfo, msgMissionMystery, msgReward);
        }
        else if( info.complete.key == Define.MISSION_LOG_TYPE.MLT_CHARACTER_TYPE_AND_GRADE || 
			     info.complete.key == Define.MISSION_LOG_TYPE.MLT_SMELT_CHARACTER )
        {
            ITEM_CHARACTER characterInfo;
            if (!DataManager.instance.GetItemInfo(info.complete.iValue, out characterInfo))
            {
                MLog.LogError("Fail Mission CharacterTypeAndGrade+" + info.complete.iValue + ", mission seq: " + info.mission_seq);
                return null;
            }

			// Stored grades 0 to 3 show as 2 to 5. Then 4 becomes "5G", 5 "5P", 6 "5D" and 7 "6",
			// and larger values show ext + 2 as a number. An ext of 2 shows "4".
			int gradeValue = info.completeExt + 2;
			string gradeName = gradeValue.ToString();
			if(info.completeExt <= 3)
				gradeName = gradeValue.ToString();
			else if(info.completeExt == 4)
				gradeName = "5G";
			else if(info.completeExt == 5)
				gradeName = "5P";
			else if(info.completeExt == 6)
				gradeName = "5D";
			else if(info.completeExt == 7)
				gradeName = "6";
			
			string msgCharacterInfo = GetSpecialString("MISSION_NAME_GRADE", GetString(characterInfo.nameIndex), gradeName);

            string msgMissionMystery = GetString(info.mission_desc);

            string msgReward = GetItemCountString(info.reward, true);

            megaphoneStr = GetSpecialString(info.mission_megaphone, nickName, msgCharacterInfo, msgMissionMystery, msgReward);
        }
        else if (info.complete.key == Define.MISSION_LOG_TYPE.MLT_CHARACTER_MIN_GRADE_AND_TYPE)
        {
            ITEM_CHARACTER characterInfo;
            if (!DataManager.instance.GetItemInfo(info.completeExt, out characterInfo))
            {
                MLog.LogError("Fail Mission CharacterTypeAndGrade+" + info.completeExt + ", mission seq: " + info.mission_seq);
                return null;
            }

			// Same grade mapping as above, but here the grade comes from the complete value and
			// the character id from completeExt.
			int gradeValue = info.complete.iValue + 2;
			string gradeName = gradeValue.ToString();
			if(info.complete.iValue <= 3)
				gradeName = gradeValue.ToString();
			else if(info.complete.iValue == 4)
				gradeName = "5G";
			else if(info.complete.iValue == 5)
				gradeName = "5P";
			else if(info.complete.iValue == 6)
				gradeName = "5D";
			else if(info.complete.iValue == 7)
				gradeName = "6";
			
			string msgCharacterInfo = GetSpecialString("MISSION_NAME_GRADE", GetString(characterInfo.nameIndex), gradeName);

            string msgMissionMystery = GetString(info.mission_desc);

            string msgReward = GetItemCountString(info.reward, true);

            megaphoneStr = GetSpecialString(info.mission_megaphone, nickName, msgCharacterInfo, msgMissionMystery, msgReward);
        }
        else if (info.complete.key == Define.MISSION_LOG_TYPE.MLT_GET_GOODS_TYPE)
        {
            ITEM_GOODS goodsInfo;
            if (!DataManager.instance.GetItemInfo(info.complete.iValue, out goodsInfo))
            {
                MLog.LogError("Event Mission ItemGoods Not Find SkilID:" + info.complete.value + ", mission seq: " + info.mission_seq);
                return null;
            }

            // Goods grades are shown two higher than stored.
            string msgGoodsInfo = GetSpecialString("MISSION_NAME_GRADE", GetString(goodsInfo.name), goodsInfo.grade + 2);

            string msgMissionMystery = GetString(info.mission_desc);

            string msgReward = GetItemCountString(info.reward, true);

            megaphoneStr = GetSpecialString(info.mission_megaphone, nickName, msgGoodsInfo, msgMissionMystery, msgReward);

        }
		else if(info.complete.key == Define.MISSION_LOG_TYPE.MLT_SKILL_ENCHANT_ABILITY_ID) 
		{
			SKILL_ENCHANT_ABILITY ability = DataManager.instance.GetSkillEnchantAbility(info.complete.iValue);
			
			// The third slot is left blank here. A missing ability leaves the result null.
			if(ability != null)
			{
				string abilityName = GetString(ability.titleStringIndex);
				string nameCount = GetItemCountString(info.reward, true);
                
				megaphoneStr = GetSpecialString(info.mission_megaphone, nickName, abilityName, string.Empty, nameCount);
			}
		}
        else
        {
            // Other mission types use the local owner's nickname rather than the nickName
            // argument. The nulls keep "{1}" to "{3}" literal in the text.
            megaphoneStr = GetSpecialString(info.mission_megaphone, Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName), null, null, null);
        }

        return megaphoneStr;
    }

	/// <summary>
	/// Sprite folder name for the current language. Korean and any unlisted language share
	/// "Sprite_local".
	/// </summary>
	public string SpriteLocal
	{ 
		get
		{
			string spriteLocal = "Sprite_local";
			
			switch (ResourceManager.LangType)
			{
			case ResourceManager.LANGUAGE_TYPE.LT_ENGLISH:

				spriteLocal = "Sprite_en";
				
				break;
			case ResourceManager.LANGUAGE_TYPE.LT_CHINESE:

				spriteLocal = "Sprite_cs";

				break;
			case ResourceManager.LANGUAGE_TYPE.LT_TAIWAN:

				spriteLocal = "Sprite_ct";
				
				break;

			case ResourceManager.LANGUAGE_TYPE.LT_JAPANESE:
				spriteLocal = "Sprite_jp";
				break;


			case ResourceManager.LANGUAGE_TYPE.LT_KOREAN:
			default:
				spriteLocal = "Sprite_local";
				break;
			}

			return spriteLocal;
		} 
	}

	public static string GetEnglishMonth(int iMonth)
	{
		// Values outside 1 to 12 return their plain number, e.g. 13 gives "13".
		string strMonth = iMonth.ToString();

		switch (iMonth)
		{
		case 1:
			strMonth = "Jan.";
			break;
		case 2:
			strMonth = "Feb.";
			break;
		case 3:
			strMonth = "Mar.";
			break;
		case 4:
			strMonth = "Apr.";
			break;
		case 5:
			strMonth = "May.";
			break;
		case 6:
			strMonth = "June";
			break;
		case 7:
			strMonth = "July";
			break;
		case 8:
			strMonth = "Aug.";
			break;
		case 9:
			strMonth = "Sept.";
			break;
		case 10:
			strMonth = "Oct.";
			break;
		case 11:
			strMonth = "Nov.";
			break;
		case 12:
			strMonth = "Dec.";
			break;
		}
		return strMonth;
	}
	

	
	public static string GetOrdinalNumber(long num)
	{
		// Languages other than English get the culture-grouped number with no suffix.
		string strNumber = num.ToString ("N0", ResourceManager.GetCultureInfo ());
		
		switch (ResourceManager.LangType)
		{
		case ResourceManager.LANGUAGE_TYPE.LT_ENGLISH:
			
			long remain = num % 100;
			
			// 11, 12 and 13 (taken mod 100) always take "th". Otherwise the last digit decides, so
			// 112 gives "112th" and 1021 gives "1,021st".
			if (remain == 11)
			{
				strNumber = num.ToString("N0", ResourceManager.GetCultureInfo()) + "th"; 
			}
			else if (remain == 12)
			{
				strNumber = num.ToString("N0", ResourceManager.GetCultureInfo()) + "th"; 
			}
			else if (remain == 13)
			{
				strNumber = num.ToString("N0", ResourceManager.GetCultureInfo()) + "th";
			}
			else
			{
				long remain2 = num % 10;
				
				if (remain2 == 1)
				{
					strNumber = num.ToString("N0", ResourceManager.GetCultureInfo()) + "st"; 
				}
				else if (remain2 == 2)
				{
					strNumber = num.ToString("N0", ResourceManager.GetCultureInfo()) + "nd";
				}
				else if (remain2 == 3)
				{
					strNumber = num.ToString("N0", ResourceManager.GetCultureInfo()) + "rd";
				}
				else
				{
					strNumber = num.ToString("N0", ResourceManager.GetCultureInfo()) + "th";
				}
			}
			break;
		}
		
		return strNumber;
	}
	
	public static string GetEnglishDay(int iDay)
	{
		// Days 1 to 31 get English suffixes, and any other number is returned as plain digits.
		string strDay = iDay.ToString();

		switch (iDay)
		{
		case 1:
			strDay = "1st";
			break;
		case 2:
			strDay = "2nd";
			break;
		case 3:
			strDay = "3rd";
			break;
		case 4:
			strDay = "4th";
			break;
		case 5:
			strDay = "5th";
			break;
		case 6:
			strDay = "6th";
			break;
		case 7:
			strDay = "7th";
			break;
		case 8:
			strDay = "8th";
			break;
		case 9:
			strDay = "9th";
			break;
		case 10:
			strDay = "10th";
			break;
		case 11:
			strDay = "11th";
			break;
		case 12:
			strDay = "12th";
			break;
		case 13:
			strDay = "13th";
			break;
		case 14:
			strDay = "14th";
			break;
		case 15:
			strDay = "15th";
			break;
		case 16:
			strDay = "16th";
			break;
		case 17:
			strDay = "17th";
			break;
		case 18:
			strDay = "18th";
			break;
		case 19:
			strDay = "19th";
			break;
		case 20:
			strDay = "20th";
			break;
		case 21:
			strDay = "21st";
			break;
		case 22:
			strDay = "22nd";
			break;
		case 23:
			strDay = "23rd";
			break;
		case 24:
			strDay = "24th";
			break;
		case 25:
			strDay = "25th";
			break;
		case 26:
			strDay = "26th";
			break;
		case 27:
			strDay = "27th";
			break;
		case 28:
			strDay = "28th";
			break;
		case 29:
			strDay = "29th";
			break;
		case 30:
			strDay = "30th";
			break;
		case 31:
			strDay = "31st";
			break;
		}
		return strDay;
	}
	
	public bool IsExistMismatchedLanguage(string inputStr)
	{
		Regex reg = null;
		
		// Returns true when the input contains any character outside the set allowed for the
		// current language. Every set allows ASCII letters and digits. Korean adds Hangul ranges
		// and Japanese adds hiragana and katakana. Spaces and punctuation always count as
		// mismatched, so "abc 1" is true, while an empty string is false.
		switch (ResourceManager.LangType)
		{
		case ResourceManager.LANGUAGE_TYPE.LT_KOREAN:
			reg = new Regex(@"[^a-zA-Z0-9가-\uD7AF\u1100-\u11FF\u3130-\u318F]"); break;
		case ResourceManager.LANGUAGE_TYPE.LT_JAPANESE:
			reg = new Regex(@"[^a-zA-Z0-9\u3040-\u309F\u30A0-\u30FF]"); break;
		default:
			reg = new Regex(@"[^a-zA-Z0-9]"); break;
		}
		
		Match mc = reg.Match(inputStr);
		
		return mc.Success;
	}

	public string GetJoyGrade(long joy)
	{
		for (int i = 0; i < DataManager.instance._joyGradeDisplayInfoList.Count; ++i)
		{
			JOY_GRADE_DISPLAY_INFO joyInfo = DataManager.instance._joyGradeDisplayInfoList[i];

			// Both bounds are inclusive and the first matching bracket in list order wins. An
			// amount in no bracket returns empty.
			if (joyInfo.min <= joy && joy <= joyInfo.max)
			{
				return Instance().GetString(joyInfo.dispIndex);
			}
		}
		
		return string.Empty;
	}

	#region mail

	public USER_MAIL_DISP_INFO GetMailDispInfo(USER_MAIL_INFO mailInfo)
	{
		USER_MAIL_DISP_INFO info = new USER_MAIL_DISP_INFO();

		Define.MAIL_STRING_TYPE mType = (Define.MAIL_STRING_TYPE)mailInfo.stringType;

		// For key-type mail the sender and the message are both keys, and the message template
		// receives the item value as its first argument.
		if (mType == Define.MAIL_STRING_TYPE.STRING_INDEX)
		{
			info.from = Instance().GetString(Utility.ByteToString(mailInfo.nickName));
			info.title = Instance().GetSpecialString(Utility.ByteToString(mailInfo.message), mailInfo.itemValue);
		}
		else if (mType == Define.MAIL_STRING_TYPE.STRING_MISSION) 
		{
			string message = Utility.ByteToString(mailInfo.message);
			// Mission mail carries JSON in the message. Text that does not parse gets a fixed
			// English title and returns early with count and icon filled, as on the normal path.
			JSONNode jsonNode = JSON.Parse (message);
			
			if (jsonNode == null) {
				info.from = Instance().GetString(Utility.ByteToString(mailInfo.nickName));
				info.title = "Mission Complete";

				info.count = Instance().GetItemCountString((Define.ITEM_TYPE)mailInfo.itemType, mailInfo.itemValue, mailInfo.iteminfo_ID, true);
				info.icoPath = Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)mailInfo.itemType, mailInfo.iteminfo_ID);

				return info;
			} else {
				MissionInfo missionInfo = new MissionInfo ();

				missionInfo.complete = new MissionKeyValue ();
				// complete_arg1 is stored three ways (long, int and text) because different
				// mission types read different fields. complete_arg2 goes into completeExt.
				missionInfo.complete.key = (Define.MISSION_LOG_TYPE)jsonNode ["complete_type"].AsInt;
				missionInfo.complete.value = jsonNode ["complete_arg1"].AsLong;
				missionInfo.complete.iValue = jsonNode ["complete_arg1"].AsInt;
				missionInfo.complete.sValue = jsonNode ["complete_arg1"].Value;
				missionInfo.completeExt = jsonNode ["complete_arg2"].AsInt;
				missionInfo.mission_desc = (string)jsonNode ["desc"];

				info.from = Instance().GetString(Utility.ByteToString(mailInfo.nickName));
				info.title = MissionInfoHelper.Description(missionInfo);
			}
		}
        else
        {
			info.from = Instance().GetString(Utility.ByteToString(mailInfo.nickName));
			info.title = Utility.ByteToString(mailInfo.message);
		}

		// Counts use mail name keys, and the icon is resolved from the same type and id.
		info.count = Instance().GetItemCountString((Define.ITEM_TYPE)mailInfo.itemType, mailInfo.itemValue, mailInfo.iteminfo_ID, true);
		info.icoPath = Instance().GetTextureNameFromItemType( (Define.ITEM_TYPE)mailInfo.itemType, mailInfo.iteminfo_ID);

		return info;
	}

	#endregion mail

	#region time region

	public string GetDayOfWeekString(DayOfWeek day_of_week)
	{
		// Each weekday maps to a fixed key ending in 1. The Single variant below uses the same
		// names ending in 2.
		switch (day_of_week) 
		{
			case DayOfWeek.Monday:      return GetString("Monday1");
			case DayOfWeek.Tuesday:     return GetString("Tuesday1");
			case DayOfWeek.Wednesday:   return GetString("Wednesday1");
			case DayOfWeek.Thursday:    return GetString("Thursday1");
			case DayOfWeek.Friday:      return GetString("Friday1");
			case DayOfWeek.Saturday:    return GetString("Saturday1");
			case DayOfWeek.Sunday:      return GetString("Sunday1");
				
			default:
				return string.Empty;
		}
	}

	public string GetDayOfWeekStringSingle( DayOfWeek day_of_week )
	{
		switch ( day_of_week )
		{
		case DayOfWeek.Monday:      return GetString("Monday2");
		case DayOfWeek.Tuesday:     return GetString("Tuesday2");
		case DayOfWeek.Wednesday:   return GetString("Wednesday2");
		case DayOfWeek.Thursday:    return GetString("Thursday2");
		case DayOfWeek.Friday:      return GetString("Friday2");
		case DayOfWeek.Saturday:    return GetString("Saturday2");
		case DayOfWeek.Sunday:      return GetString("Sunday2");
			
		default:
			return string.Empty;
		}
	}

	public string GetNowDayOfWeek()
	{
		return GetDayOfWeekString(TimeManager.NowDayOfWeek());
	}

	public string GetNowDayOfWeekSingle()
	{
		return GetDayOfWeekStringSingle(TimeManager.NowDayOfWeek());
	}

	#endregion time region
	
	#region skill region
	
	public string GetSkillNameID(int skillType, int skillId)
	{
		// With skillId 0 or less, the first card of the given type in enumeration order is
		// returned. Otherwise only the card with that exact id counts. No match gives empty.
		foreach(KeyValuePair<int, ITEM_SKILLCARD> item in DataManager.instance._itemSkillCardMap)
		{
			if(item.Value.type == skillType)
			{			
				if(skillId > 0) 
				{
					if (skillId == item.Value.id) 
					{
						return item.Value.nameStrID;
					}
				} 
				else 
				{
					return item.Value.nameStrID;
				}
			}
		}
		return string.Empty;
	}

	#endregion skill region
	
	/// <summary>
	/// Root folder that LoadFromResourceManager combines with Update_Patch when first is set.
	/// </summary>
	public string ExcludeAssetBundlePath
	{
		get
		{
			return "ExcludeAssetBundle";
		}
	}

	public string GetCharacterTitleDesc(int titleID)
	{
		CHARACTER_TITLE_DETAIL_INFO info = DataManager.instance.GetCharacterTitleInfo(titleID);

        if (info == null)
        {
            return string.Empty;
        }
		// A goodsID of -1 fills up to three slots, each from abilityValue or else sysbuffValue. A
		// slot with neither stays null, so its placeholder stays literal through
		// GetSpecialString2.
		if (info.goodsID == -1) 
		{
			object[] objects = new object[3];
			for (int i = 0; i < 3; ++i) {
				if (info.titleAbilityInfo [i].abilityValue > 0) {
					objects [i] = info.titleAbilityInfo [i].abilityValue;
				} else if (info.titleAbilityInfo [i].sysbuffValue > 0) {
					objects [i] = info.titleAbilityInfo [i].sysbuffValue;
				}
			}
			return Instance ().GetSpecialString2 (info.descStrID, objects);
		} 
		else 
		{
			// Otherwise the linked goods' first rate row fills the template. The string array
			// binds as the params array, so "10,5" supplies {0} = 10 and {1} = 5.
			string[] valueList = DataManager.instance._itemGoodsMap[info.goodsID].rate[0].Split(',');
			string strDesc = Instance().GetString(info.descStrID);

			return string.Format(strDesc, valueList);
		}
	}

	public static string GetDisplayString(string index, REWARD_ITEM_INFO reward)
	{
		return GetDisplayString(index, reward.reward_ItemType, reward.reward_iteminfoID, reward.reward_iteminfo_value);
	}

	/// <summary>
	/// Splits the key on "##" and drops empty pieces. "NAME" inserts the translated item name, and
	/// "COUNT" inserts the formatted count unless it is -1. Every other piece is looked up with
	/// GetString. For example, "s1979##COUNT" for 1500 gold gives the gold name followed by "
	/// 1,500".
	/// </summary>
	public static string GetDisplayString(string index, int itemType = -1, int itemInfoID = -1, long count = -1)
	{
		if (string.IsNullOrEmpty(index))
		{
			return string.Empty;
		}
		
		_sbDisplayString.Length = 0;
		
		string[] split = index.Split(new string[]{"##"}, System.StringSplitOptions.RemoveEmptyEntries);

		for (int i = 0; i < split.Length; i++) {
			string s = split[i];
			
			if (s.Equals("NAME")) {
                // A character ticket linked to a character shows that character's name. The ticket
                // map is indexed without a presence check.
                if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET
                    && DataManager.instance._itemCharacterTicketMap[itemInfoID].itemCharacterID > 0)
                {
                    int charItemInfoID = DataManager.instance._itemCharacterTicketMap[itemInfoID].itemCharacterID;

                    _sbDisplayString.Append(Instance().GetItemTypeOriginalName(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, charItemInfoID));
                }
                else
                {
                    _sbDisplayString.Append(Instance().GetItemTypeOriginalName((Define.ITEM_TYPE)itemType, itemInfoID));
                }
			} else if (s.Equals("COUNT")) {

				if(count == -1) {
					continue;
				}

				// Characters always count as one. Joy counts are abbreviated like money with
				// localized suffixes, and other counts use culture digit grouping.
				if(itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER) {
					count = 1;
				}
				
				string countStr = string.Empty;
				
				if(itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY) {
					countStr = Instance().GetStringFromMoney(count, false);
				} else {
					countStr = count.ToString("N0", ResourceManager.GetCultureInfo());
				}
				
				_sbDisplayString.Append(string.Format(GetFormatString((Define.ITEM_TYPE)itemType), countStr));
			} else {
				_sbDisplayString.Append(Instance().GetString(s));
			}
		}
		
		return _sbDisplayString.ToString();
	}

	static string GetFormatString(Define.ITEM_TYPE type)
	{
		// Currency amounts follow a plain space. Other items get " x", or in Japanese "×" with no
		// leading space.
		if(type == Define.ITEM_TYPE.ITEM_TYPE_JOY || type == Define.ITEM_TYPE.ITEM_TYPE_GOLD ||
		   type == Define.ITEM_TYPE.ITEM_TYPE_CASH || type == Define.ITEM_TYPE.ITEM_TYPE_CASH_P  || 
		   type == Define.ITEM_TYPE.ITEM_TYPE_TOPAZ || type == Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT ||
		   type == Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER) {
			return " {0}";
		} else {
			if(ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE)
				return "×{0}";
			return " x{0}";
		}
	}

	string GetFormatString2(Define.ITEM_TYPE type)
	{
		// Like GetFormatString, but with a slot for the name in front: currency "name amount",
		// items "name xN", Japanese "name×N".
		if(type == Define.ITEM_TYPE.ITEM_TYPE_JOY || type == Define.ITEM_TYPE.ITEM_TYPE_GOLD ||
		   type == Define.ITEM_TYPE.ITEM_TYPE_CASH || type == Define.ITEM_TYPE.ITEM_TYPE_CASH_P  || 
		   type == Define.ITEM_TYPE.ITEM_TYPE_TOPAZ || type == Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT ||
		   type == Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER) {
			return "{0} {1}";
		} else {
			if(ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE)
				return "{0}×{1}";
			return "{0} x{1}";
		}
	}

	public string GetStarString(Define.ITEM_TYPE itemType, int grade, bool isShort=false)
	{
		// Character grades 0 to 3 show stars grade + 2, and grade 7 shows 6. Grades 4, 5 and 6
		// show 5 plus a suffix: a short letter when isShort, otherwise a translated word. Any
		// other grade shows 5 with no suffix.
		if( itemType == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER ) {
            if (grade <= 3)
            {
                string gradeValue = Instance().GetSpecialString("s2987", grade + 2);
                return gradeValue;
            }
            else if (grade == 7)
            {
                string gradeValue = Instance().GetSpecialString("s2987", 6);
                return gradeValue;
            }
            else
            {
                string plus = Instance().GetSpecialString("s2987", 5);
                string plus2 = string.Empty;
                if (grade == 4)
                {
                    plus2 = isShort ? "G" : Instance().GetString("s2989");
                }
                else if (grade == 5)
                {
                    plus2 = isShort ? "P" : Instance().GetString("s2990");
                }
                else if (grade == 6)
                {
                    plus2 = isShort ? "D" : Instance().GetString("s2991");
                }
                return string.Format("{0}{1}", plus, plus2);
            }
		} else if( itemType == Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD ) {
            // Skill card stars are capped at 6, goods add 2, and dice use the grade as it is.
            string gradeValue = Instance().GetSpecialString("s2987", Math.Min(grade, 6));
			return gradeValue;
		} else if( itemType == Define.ITEM_TYPE.ITEM_TYPE_GOODS ) {
            string gradeValue = Instance().GetSpecialString("s2987", grade + 2);
			return gradeValue;
		} else if( itemType == Define.ITEM_TYPE.ITEM_TYPE_DICE ) {
			string gradeValue = Instance().GetSpecialString("s2987", grade);
			return gradeValue;
		}

		return string.Empty;
	}

	public string GetErrorString(string strKey, int errorCode = -1)
	{
		// util.GetLastError() is appended, and when errorCode is 0 or more the code follows in
		// parentheses, e.g. "(12)".
		if(errorCode > -1)
				return GetString(strKey) + util.GetLastError() + "(" + errorCode + ")";
		return GetString(strKey) + util.GetLastError();
	}

	public string GetSiegeRemainTime()
	{
		SiegeManager.DATA curData = SiegeManager.instance._curOfficeData;
		common.def.siege.siege_state curState = SiegeManager.instance._curState;

		string stringKey = null;
		long time = 0;

		// Each state counts down to the next phase. The middle test relies on the siege_state enum
		// order from siege_make_match_table through siege_ready. Other states return empty.
		if (curState == common.def.siege.siege_state.auction_ingress) {
			stringKey = "siege_001";
			time =  curData.GetTime(common.def.siege.siege_state.auction_egress);
		} 

		if( common.def.siege.siege_state.siege_make_match_table <= curState &&
			curState <= common.def.siege.siege_state.siege_ready ) {
			stringKey = "siege_002";
			time =  curData.GetTime(common.def.siege.siege_state.siege_ingress);
		}

		if (curState == common.def.siege.siege_state.siege_ingress) {
			stringKey = "siege_005";
			time =  curData.GetTime(common.def.siege.siege_state.siege_egress);
		}

		if(string.IsNullOrEmpty(stringKey) == false) {
			// Time already past gives a negative span, which TimeToStr shows as 00:00:00.
			long dTime = time - TimeManager.GetCurrntUTCTime();
			string strTime = Instance().TimeToStr(dTime);
			return GetSpecialString(stringKey, strTime);
		}

		return string.Empty;
	}

	public string GetGuildRemainTime(bool useColor = true)
	{
		// With no schedule loaded it returns empty before any key is chosen.
		if(GuildManager.instance._guildSchedule == null) {
			return string.Empty;
		}

		string stringKey = null;
		if(GuildManager.instance.IsGuildMatchDay() == true) {
			if(GuildManager.instance.IsGuildMatchTime() == true) {
				stringKey = "Guild_Timecount_RoundRemain";
			} else {
				long lastTime = GuildManager.instance.GetLastRoundEndTime();
				long weekEndTime = GuildManager.instance._guildSchedule.thisWeekEndTime;
				long nowTime = TimeManager.GetCurrntUTCTime();
				// Between the end of the last round and the end of the week the countdown is to
				// the reward. Before that, on a match day, it is to the next round.
				if(lastTime <= nowTime && nowTime < weekEndTime) {
					stringKey = "Guild_Timecount_ToGetReward"; //!< 보상 까지....
				} else {
					stringKey = "Guild_Timecount_NextRound"; //!< 다음 라운드 까지...
				}
			}
		} else {
			stringKey = "Guild_Timecount_NextStart"; //!< 길드 시작까지...
		}

		long time = GuildManager.instance.GetRemainingMatchGuildTime();
		string strTime = Instance().TimeToStr(time, useColor);
		// GetSpecialString2 returns "key,time" when the key is missing from the table.
		return Instance().GetSpecialString2(stringKey, strTime);	
	}

	public string GetGuildRankPointStr(GuildUserInfo info, bool isOwnerGuild)
	{
        if (isOwnerGuild)
        {
			// The own guild and other guilds use different checks for this week's participation.
			// Participants show rank points abbreviated like money.
			if (info.IsJoinThisWeekRank ()) {
				return Instance ().GetStringFromMoney (info.week_rankpoint, false);
			} else {
				return Instance ().GetString ("GUILD_RANK_NO_JOIN");
			}
        }

		if (info.IsJoinThisWeekRankOtherGuild ()) {
			return Instance ().GetStringFromMoney (info.week_rankpoint, false);
		} else {
			return Instance ().GetString ("GUILD_RANK_NO_JOIN");
		}
	}

	public string GetStringEditor(string key, string strLanguageID)
	{
		// Always returns an empty string; neither argument is read.
		return string.Empty;
	}

	public string GetLadderGradeString(Define.RANK_LADDER_GROUP_GRADE grade)
	{
		string resultStr = null;

		// Seven ladder groups map to "group_grade_1" through "group_grade_7", and every other
		// value maps to "group_grade_8".
		switch (grade)	
		{
		case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER:    
			resultStr = "group_grade_1";                                     
			break;
		case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_MASTER:    
			resultStr = "group_grade_2";                                     
			break;
		case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_DIAMOND:    
			resultStr = "group_grade_3";                                     
			break;
		case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_PLATINUM:    
			resultStr = "group_grade_4";                                     
			break;
		case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_GOLD:    
			resultStr = "group_grade_5";                                     
			break;
		case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_SILVER:    
			resultStr = "group_grade_6";                                     
			break;
		case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BRONZE:    
			resultStr = "group_grade_7";                                     
			break;
		default:
			resultStr = "group_grade_8";                                     
			break;
		}

		return GetString(resultStr);
	}

	public string GetGoodsTranscendAbilityDesc(int transcendAbilityID)
	{
		string goodsTranscendAbilityDesc = string.Empty;
		GOODS_TRANSCEND_ABILITY abilityInfo = DataManager.instance._goodsTranscendAbilityMap [transcendAbilityID]; 
		// The number of values passed depends on which are positive. ability_value1 is always
		// passed, even when it is zero. The ability id indexes the map directly.
		if (0 < abilityInfo.ability_value1 && 0 < abilityInfo.ability_value2 && 0 < abilityInfo.ability_value3) {
			goodsTranscendAbilityDesc = string.Format(GetString(abilityInfo.ability_Desc), abilityInfo.ability_value1, abilityInfo.ability_value2, abilityInfo.ability_value3);
		} else if (0 < abilityInfo.ability_value1 && 0 < abilityInfo.ability_value2) {
			goodsTranscendAbilityDesc = string.Format(GetString(abilityInfo.ability_Desc), abilityInfo.ability_value1, abilityInfo.ability_value2);
		} else {
			goodsTranscendAbilityDesc = string.Format(GetString(abilityInfo.ability_Desc), abilityInfo.ability_value1);
		}
		return goodsTranscendAbilityDesc;
	}

	public string GetGoodsActiveCount(int activeCount)
	{
		string goodsActiveCountStr;
		// A positive count fills the limited template; zero or less uses the no-limit text.
		if (0 < activeCount) {
			goodsActiveCountStr = string.Format(GetString("s_goods_activecount_limit"), activeCount);
		} else {
			goodsActiveCountStr = GetString("s_goods_activecount_nolimit");
		}
		return goodsActiveCountStr;
	}

}
