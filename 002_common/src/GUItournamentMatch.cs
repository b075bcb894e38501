/*
 * Drives the tournament bracket screen for one group: it lays out 8-, 4- or 2-player tables, draws
 * win lines and match markers from each player's stage, runs a countdown to the next phase and
 * plays a reveal sequence. Initialize starts CoInitComponent once, which builds the player slots,
 * then a LineManager and a VSManager over the same three state roots, and finally calls
 * SetMatchList_Observer; later Initialize calls only re-run SetMatchList_Observer. That method
 * reads GameGlobal's tournament info, fills slots through SetData, lights lines and markers
 * through SetLine, restarts the CheckRemainTime coroutine and starts StartingDirection. State
 * roots, player tables and both managers are indexed by STATE_TYPE values 0 to 2, so all of them
 * depend on that enum order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUItournamentMatch : UIRootEx
{
	/// <summary>
	/// Tab buttons, with COUNT sizing _goTabButton. The INFO and RULE values (0 and 1) are also
	/// used as plain indexes into the two-slot arrays in SetLine.
	/// </summary>
	public enum BUTTONS
	{
		INFO,
		RULE,
		REWARD,
		
		COUNT,
	}
	
	/// <summary>
	/// Bracket size by value: FINAL (0) holds 2 players, SEMI_FINAL (1) holds 4 and OTHER (2) holds
	/// 8, as GetPlayerCount computes 2^(value+1). These values index _goStateRoot, _mapPlayerTable
	/// and both managers' tables, so reordering them changes which "Anchor/N_team" root each one
	/// uses.
	/// </summary>
	public enum STATE_TYPE
	{
		NONE = -1,
		FINAL,
		SEMI_FINAL,
		OTHER,
		
		COUNT,
	}

	/// <summary>
	/// Phase of the current stage as GetTimeType classifies it. CheckRemainTime picks its countdown
	/// target from it, and SetMatchList_Observer picks its button label from it.
	/// </summary>
	public enum TIME_TYPE
	{
		BEFORE_START,
		AFTER_START,
		END,
		NEXT,
		COMPLETE,
	}

	private UILabel _lblGroup;
	private UILabel _lblLimitTime;
	private UILabel _lblButton;
	private UILabel _lblName;

	private GameObject[] _goTabButton = new GameObject[(int)BUTTONS.COUNT];
	/// <summary>
	/// One root per STATE_TYPE, found as "Anchor/2_team", "Anchor/4_team" and "Anchor/8_team". The
	/// same array is handed to both LineManager and VSManager.
	/// </summary>
	private GameObject[] _goStateRoot = new GameObject[(int)STATE_TYPE.COUNT];

	/// <summary>
	/// The outer key is the STATE_TYPE value. The inner key is the slot index 0..n-1, matching
	/// PI_PLAYER1..PI_PLAYERn under that root.
	/// </summary>
	private Dictionary<int, Dictionary<int, MatchTableList >> _mapPlayerTable = new Dictionary<int, Dictionary<int, MatchTableList >>();
	
	/// <summary>
	/// One instance is reused for every CheckRemainTime tick, so the loop does not allocate a new
	/// wait each half second.
	/// </summary>
	private WaitForSeconds waitForSeconds05 = new WaitForSeconds(0.5f);
	
	private GameObject _goTrophyRibbonObj;
	private GameObject _goTimeObj;
	private GameObject _goGroupMoveBtnLeft;
	private GameObject _goGroupMoveBtnRight;
	
	private LineManager _lineManager;
	private VSManager _vsManager;

	/// <summary>
	/// _isInitialized is set on the first Initialize call. _isInitializing is set true only at the
	/// end of InitComponent and gates refreshes until the slots and managers exist.
	/// </summary>
	private bool _isInitialized;
	private bool _isInitializing;
	
	/// <summary>
	/// CheckRemainTime sets this true when the countdown targets the end of the waiting period or
	/// the next stage's begin. This class never resets it.
	/// </summary>
	public bool _isReloadUI;
 #region[class LineManager]
	/// <summary>
	/// Owns the bracket's win-line objects for all three roots, plus the grouped Animation lists
	/// that StartingDirection replays in waves. InitComponent must run once before any other
	/// member. It calls Dictionary.Add, so a second call would throw on duplicate keys.
	/// </summary>
	public class LineManager
	{
		public enum LINE_BY_8
		{
			WIN_1P = 0,
			WIN_2P,
			WIN_3P,
			WIN_4P,
			WIN_5P,
			WIN_6P,
			WIN_7P,
			WIN_8P,
			WIN_1G,
			WIN_2G,
			WIN_3G,
			WIN_4G,
			WIN_RED,
			WIN_BLUE,
			COUNT,
		}
		public enum LINE_BY_4
		{
			WIN_1P = 0,
			WIN_2P,
			WIN_3P,
			WIN_4P,
			WIN_1G,
			WIN_2G,
			COUNT,
		}
		public enum LINE_BY_2
		{
			WIN_1P = 0,
			WIN_2P,
			COUNT,
		}
		
		/// <summary>
		/// Shared with the outer class and indexed by STATE_TYPE value.
		/// </summary>
		private GameObject[] _goRoot;
		/// <summary>
		/// Maps state type, then line enum value, to a GameObject. In the 8-player root, 1P..4P,
		/// 1G, 2G and RED come from "line_red" and the rest come from "line_blue".
		/// </summary>
		private Dictionary<int, Dictionary<int, GameObject>> _goLineTable = new Dictionary<int, Dictionary<int, GameObject>>();
		/// <summary>
		/// Reveal waves keyed 0..3. Key FINAL holds each root's "line_bg", key SEMI_FINAL holds the
		/// per-player lines of all roots, key OTHER holds the group lines and key COUNT holds the
		/// red/blue lines. Here the keys only label waves; they do not select state types.
		/// </summary>
		private Dictionary<int, List<Animation>> _animationList = new Dictionary<int, List<Animation>>();
		
		public LineManager(GameObject[] goRoot)
		{
			_goRoot = goRoot;			
		}

		public void InitComponent()
		{
			_goLineTable.Add((int)STATE_TYPE.OTHER, new Dictionary<int, GameObject>());

			int stateType = (int)STATE_TYPE.OTHER;
			GameObject goRoot = _goRoot[stateType];
			
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_1P, util.Find(goRoot, "line_red/1p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_2P, util.Find(goRoot, "line_red/2p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_3P, util.Find(goRoot, "line_red/3p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_4P, util.Find(goRoot, "line_red/4p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_1G, util.Find(goRoot, "line_red/1g_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_2G, util.Find(goRoot, "line_red/2g_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_RED, util.Find(goRoot, "line_red/red_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_3G, util.Find(goRoot, "line_blue/3g_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_4G, util.Find(goRoot, "line_blue/4g_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_5P, util.Find(goRoot, "line_blue/5p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_6P, util.Find(goRoot, "line_blue/6p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_7P, util.Find(goRoot, "line_blue/7p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_8P, util.Find(goRoot, "line_blue/8p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_8.WIN_BLUE, util.Find(goRoot, "line_blue/blue_win", false));
			
			_goLineTable.Add((int)STATE_TYPE.SEMI_FINAL, new Dictionary<int, GameObject>());

			stateType = (int)STATE_TYPE.SEMI_FINAL;
			goRoot = _goRoot[stateType];
			
			// In the semi-final root, LINE_BY_4.WIN_1G and WIN_2G are bound to that root's red_win
			// and blue_win objects.
			_goLineTable[stateType].Add((int)LINE_BY_4.WIN_1P, util.Find(goRoot, "line_red/1p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_4.WIN_2P, util.Find(goRoot, "line_red/2p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_4.WIN_1G, util.Find(goRoot, "line_red/red_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_4.WIN_3P, util.Find(goRoot, "line_blue/3p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_4.WIN_4P, util.Find(goRoot, "line_blue/4p_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_4.WIN_2G, util.Find(goRoot, "line_blue/blue_win", false));
			
			_goLineTable.Add((int)STATE_TYPE.FINAL, new Dictionary<int, GameObject>());
			
			stateType = (int)STATE_TYPE.FINAL;
			goRoot = _goRoot[stateType];
			
			_goLineTable[stateType].Add((int)LINE_BY_2.WIN_1P, util.Find(goRoot, "line_red/red_win", false));
			_goLineTable[stateType].Add((int)LINE_BY_2.WIN_2P, util.Find(goRoot, "line_blue/blue_win", false));

			// The waves are built from the line objects registered above, so the line tables must
			// be filled before this point.
			_animationList.Clear();
			
			_animationList.Add((int)STATE_TYPE.FINAL, new List<Animation>());
			_animationList[(int)STATE_TYPE.FINAL].Clear();
			// This loops over all three roots, so the background wave animates every root's
			// "line_bg", not only the one shown.
			for (int depth = 0; depth < (int)STATE_TYPE.COUNT; depth++)
			{
				_animationList[(int)STATE_TYPE.FINAL].Add(util.GetComponent<Animation>(_goRoot[depth], "line_bg", false));
			}
			
			_animationList.Add((int)STATE_TYPE.SEMI_FINAL, new List<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Clear();
			
			// Second wave: every first-round line, 8 from the 8-player root, 4 from the semi-final
			// root and 2 from the final root, 14 animations in all.
			stateType = (int)STATE_TYPE.OTHER;
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_1P].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_2P].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_3P].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_4P].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_5P].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_6P].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_7P].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_8P].GetComponent<Animation>());
			
			stateType = (int)STATE_TYPE.SEMI_FINAL;
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_4.WIN_1P].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_4.WIN_2P].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_4.WIN_3P].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_4.WIN_4P].GetComponent<Animation>());

			stateType = (int)STATE_TYPE.FINAL;
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_2.WIN_1P].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.SEMI_FINAL].Add(_goLineTable[stateType][(int)LINE_BY_2.WIN_2P].GetComponent<Animation>());
			
			// Third wave: group-level lines, four from the 8-player root and two from the
			// semi-final root.
			_animationList.Add((int)STATE_TYPE.OTHER, new List<Animation>());
			_animationList[(int)STATE_TYPE.OTHER].Clear();
			
			stateType = (int)STATE_TYPE.OTHER;
			_animationList[(int)STATE_TYPE.OTHER].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_1G].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.OTHER].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_2G].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.OTHER].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_3G].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.OTHER].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_4G].GetComponent<Animation>());

			stateType = (int)STATE_TYPE.SEMI_FINAL;
			_animationList[(int)STATE_TYPE.OTHER].Add(_goLineTable[stateType][(int)LINE_BY_4.WIN_1G].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.OTHER].Add(_goLineTable[stateType][(int)LINE_BY_4.WIN_2G].GetComponent<Animation>());

			// STATE_TYPE.COUNT (3) serves here as the key of a fourth wave holding the 8-player
			// red and blue lines.
			_animationList.Add((int)STATE_TYPE.COUNT, new List<Animation>());
			_animationList[(int)STATE_TYPE.COUNT].Clear();
			
			stateType = (int)STATE_TYPE.OTHER;
			_animationList[(int)STATE_TYPE.COUNT].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_RED].GetComponent<Animation>());
			_animationList[(int)STATE_TYPE.COUNT].Add(_goLineTable[stateType][(int)LINE_BY_8.WIN_BLUE].GetComponent<Animation>());
		}
		
		/// <summary>
		/// Entry counts per root: FINAL 2, SEMI_FINAL 6, OTHER 14. These are the LINE_BY_2,
		/// LINE_BY_4 and LINE_BY_8 counts registered in InitComponent, so adding a line there also
		/// raises the count here.
		/// </summary>
		public void SetDeactive()
		{
			// Turns off the "line_red", "line_blue" and "line_bg" containers first, then every
			// registered line object, so SetLine starts from a blank bracket.
			SetActiveLine(false);
			for (int depth = 0; depth < (int)STATE_TYPE.COUNT; depth++)
			{
				int lineByCount = 0;
				if (depth == (int)STATE_TYPE.FINAL)
				{
					lineByCount = (int)LINE_BY_2.COUNT;
				}
				else if (depth == (int)STATE_TYPE.SEMI_FINAL)
				{
					lineByCount = (int)LINE_BY_4.COUNT;
				}
				else if (depth == (int)STATE_TYPE.OTHER)
				{
					lineByCount = (int)LINE_BY_8.COUNT;
				}
				for (int column = 0; column < lineByCount; column++)
				{
					_goLineTable[depth][column].SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Only switches a line that is currently off; once a line is on, later calls are ignored
		/// even when they pass false. SetLine relies on this because shared lines such as WIN_1G
		/// are set by two players in turn and stay on if either player reached them. Example:
		/// player 0 with diff 2 turns WIN_1G on, and player 1 with diff 0 then passes false but
		/// leaves it on.
		/// </summary>
		public void SetActive(LINE_BY_8 win, bool flag)
		{
			if (_goLineTable[(int)STATE_TYPE.OTHER][(int)win].activeSelf)
			{
				return;
			}
			
			_goLineTable[(int)STATE_TYPE.OTHER][(int)win].SetActive(flag);
		}
		/// <summary>
		/// Same rule as the LINE_BY_8 overload, applied to the semi-final root.
		/// </summary>
		public void SetActive(LINE_BY_4 win, bool flag)
		{
			if (_goLineTable[(int)STATE_TYPE.SEMI_FINAL][(int)win].activeSelf)
			{
				return;
			}
			
			_goLineTable[(int)STATE_TYPE.SEMI_FINAL][(int)win].SetActive(flag);
		}
		/// <summary>
		/// Same rule, applied to the final root.
		/// </summary>
		public void SetActive(LINE_BY_2 win, bool flag)
		{
			if (_goLineTable[(int)STATE_TYPE.FINAL][(int)win].activeSelf)
			{
				return;
			}
			
			_goLineTable[(int)STATE_TYPE.FINAL][(int)win].SetActive(flag);
		}
		
		/// <summary>
		/// Toggles the three line containers of every root together, without touching the
		/// individual line objects inside them.
		/// </summary>
		public void SetActiveLine(bool flag)
		{
			for (int depth = 0; depth < (int)STATE_TYPE.COUNT; depth++)
			{
				util.Find(_goRoot[depth], "line_red", false).SetActive(flag);
				util.Find(_goRoot[depth], "line_blue", false).SetActive(flag);
				util.Find(_goRoot[depth], "line_bg", false).SetActive(flag);
			}
		}

		/// <summary>
		/// Replays the lines SetLine turned on, in waves. It first enables the containers, then for
		/// each wave gathers the animations whose objects are active and hides them. It then
		/// re-shows and plays each wave in turn. Lines that SetLine left off stay off, so only a
		/// player's reached path animates.
		/// </summary>
		public IEnumerator StartingDirection(bool immediately)
		{
			SetActiveLine(true);
			
			Dictionary<int, List<Animation>> posibleList = new Dictionary<int, List<Animation>>();
			// Renumbers the waves 0,1,2,... in the enumeration order of _animationList; the
			// original keys are not carried over.
			int depth = 0;
			Dictionary<int, List<Animation>>.Enumerator iter = _animationList.GetEnumerator();
			while (iter.MoveNext())
			{
				posibleList.Add(depth, new List<Animation>());

				List<Animation>.Enumerator iterAnimation = iter.Current.Value.GetEnumerator();
				while (iterAnimation.MoveNext())
				{
					Animation animation = iterAnimation.Current;
					// The "line_bg" objects pass this check because SetActiveLine(true) just
					// enabled them.
					if (animation.gameObject.activeSelf)
					{
						posibleList[depth].Add(animation);
						animation.gameObject.SetActive(false);
					}
				}

				depth++;
			}
			
			iter = posibleList.GetEnumerator();
			while (iter.MoveNext())
			{
				List<Animation>.Enumerator animationIter = iter.Current.Value.GetEnumerator();
				while (animationIter.MoveNext())
				{
					Animation animation = animationIter.Current;
					animation.gameObject.SetActive(true);
					animation.Play();
				}
				
				// Pauses 0.6 s after a wave only when the wave played something and immediately is
				// false. Empty waves add no delay, and with immediately set every wave plays in
				// the same frame.
				if (!immediately)
				{
					if (0 < iter.Current.Value.Count)
					{
						yield return new WaitForSeconds(0.6f);
					}
				}
			}
			yield return null;
		}
	}
#endregion

#region[class VSManager]
	/// <summary>
	/// Owns the match markers for all three roots: a "vs" mark and an observer button per pairing.
	/// InitComponent must run once first. SetLine then calls SetDeactive and one SetActive for each
	/// pairing it can resolve.
	/// </summary>
	public class VSManager
	{
		/// <summary>
		/// One pairing: its marker, its observer button, and the account sequences of the two
		/// players last assigned by VSManager.SetActive.
		/// </summary>
		public class VSInfo
		{
			public GameObject _vsMark;
			public GameObject _ObserverBtn;
			/// <summary>
			/// Both seats start at -1 so Observer can tell that a pairing is unassigned. SetActive
			/// overwrites them on every refresh.
			/// </summary>
			public long[] playersSeq = new long[2];

			public VSInfo(GameObject gameObject, GameObject obBtn)
			{
				_vsMark = gameObject;
				_ObserverBtn = obBtn;
				for(int i=0; i<playersSeq.Length; i++)
				{
					playersSeq[i] = -1;
				}
				// The click handler is bound when the pairing is built, so each button is bound
				// once for the life of the VSManager.
				UIEventListener.Get(_ObserverBtn).onClick = Observer;
			}
			public GameObject GameObject
			{
				get
				{
					return _vsMark;
				}
			}
			
			/// <summary>
			/// Shows toast "Tournament_14" if either seat still holds a negative sequence.
			/// Otherwise it asks for confirmation; on OK it stores the first player's sequence as
			/// the observer target, marks the next table update as immediate and requests the
			/// group's match table. SetMatchList_Observer later consumes those two values to join
			/// as observer and to skip the reveal delays.
			/// </summary>
			public void Observer(GameObject go)
			{
				for(int i=0; i<playersSeq.Length; i++)
				{
					if( playersSeq[i] < 0)
					{
						PopupManager.ShowToastID("Tournament_14");
						return;
					}
				}
				
				PopupManager.ShowPopupEx(new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.OKCANCEL,
					message = StringManager.Instance().GetString("Tournament_55"),
					okAction = () => {
						TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;
						tournamentInfo.IsImmediatelyMatchUpdate = true;
						tournamentInfo.observerTargetAccountSeq = playersSeq[0];
						NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST();
					},
				});
				
			}
		}
		public enum VS_BY_8
		{
			VS_1P_2P = 0,
			VS_3P_4P,
			VS_5P_6P,
			VS_7P_8P,
			VS_1G_2G,
			VS_3G_4G,
			VS_RED_BLUE,
			COUNT,
		}
		public enum VS_BY_4
		{
			VS_1P_2P = 0,
			VS_3P_4P,
			VS_1G_2G,
			COUNT,
		}
		public enum VS_BY_2
		{
			VS_1P_2P = 0,
			COUNT,
		}
		
		/// <summary>
		/// Shared with the outer class and indexed by STATE_TYPE value.
		/// </summary>
		private GameObject[] _goRoot;
		/// <summary>
		/// Maps state type, then pairing enum value, to a VSInfo built from the
		/// "vs/&lt;pair&gt;Obj" children of each root.
		/// </summary>
		private Dictionary<int, Dictionary<int, VSInfo>> _goVSTable = new Dictionary<int, Dictionary<int, VSInfo>>();
		
		public VSManager(GameObject[] goRoot)
		{
			_goRoot = goRoot;			
		}
		
		public void InitComponent()
		{
			_goVSTable.Add((int)STATE_TYPE.OTHER, new Dictionary<int, VSInfo>());
			
			int stateType = (int)STATE_TYPE.OTHER;
			GameObject goRoot = _goRoot[stateType];
			
			_goVSTable[stateType].Add((int)VS_BY_8.VS_1P_2P, new VSInfo(util.Find(goRoot, "vs/1p2pObj/1p_vs_2p", false), util.Find(goRoot, "vs/1p2pObj/btn_observer", false)));
			_goVSTable[stateType].Add((int)VS_BY_8.VS_3P_4P, new VSInfo(util.Find(goRoot, "vs/3p4pObj/3p_vs_4p", false), util.Find(goRoot, "vs/3p4pObj/btn_observer", false)));
			_goVSTable[stateType].Add((int)VS_BY_8.VS_5P_6P, new VSInfo(util.Find(goRoot, "vs/5p6pObj/5p_vs_6p", false), util.Find(goRoot, "vs/5p6pObj/btn_observer", false)));
			_goVSTable[stateType].Add((int)VS_BY_8.VS_7P_8P, new VSInfo(util.Find(goRoot, "vs/7p8pObj/7p_vs_8p", false), util.Find(goRoot, "vs/7p8pObj/btn_observer", false)));
			_goVSTable[stateType].Add((int)VS_BY_8.VS_1G_2G, new VSInfo(util.Find(goRoot, "vs/1g2gObj/1g_vs_2g", false), util.Find(goRoot, "vs/1g2gObj/btn_observer", false)));
			_goVSTable[stateType].Add((int)VS_BY_8.VS_3G_4G, new VSInfo(util.Find(goRoot, "vs/3g4gObj/3g_vs_4g", false), util.Find(goRoot, "vs/3g4gObj/btn_observer", false)));
			_goVSTable[stateType].Add((int)VS_BY_8.VS_RED_BLUE, new VSInfo(util.Find(goRoot, "vs/redblueObj/red_vs_blue", false), util.Find(goRoot, "vs/redblueObj/btn_observer", false)));
			
			_goVSTable.Add((int)STATE_TYPE.SEMI_FINAL, new Dictionary<int, VSInfo>());
			
			stateType = (int)STATE_TYPE.SEMI_FINAL;
			goRoot = _goRoot[stateType];
			
			_goVSTable[stateType].Add((int)VS_BY_4.VS_1P_2P, new VSInfo(util.Find(goRoot, "vs/1p2pObj/1p_vs_2p", false), util.Find(goRoot, "vs/1p2pObj/btn_observer", false)));
			_goVSTable[stateType].Add((int)VS_BY_4.VS_3P_4P, new VSInfo(util.Find(goRoot, "vs/3p4pObj/3p_vs_4p", false), util.Find(goRoot, "vs/3p4pObj/btn_observer", false)));
			_goVSTable[stateType].Add((int)VS_BY_4.VS_1G_2G, new VSInfo(util.Find(goRoot, "vs/1g2gObj/1g_vs_2g", false), util.Find(goRoot, "vs/1g2gObj/btn_observer", false)));
			
			_goVSTable.Add((int)STATE_TYPE.FINAL, new Dictionary<int, VSInfo>());

			stateType = (int)STATE_TYPE.FINAL;
			goRoot = _goRoot[stateType];

			_goVSTable[stateType].Add((int)VS_BY_2.VS_1P_2P, new VSInfo(util.Find(goRoot, "vs/1p2pObj/1p_vs_2p", false), util.Find(goRoot, "vs/1p2pObj/btn_observer", false)));
		}

		/// <summary>
		/// Hides the "vs" containers and every registered marker and observer button, so any
		/// pairing SetLine does not resolve stays hidden.
		/// </summary>
		public void SetDeactive()
		{
			SetActiveVSRoot(false);
			for (int depth = 0; depth < (int)STATE_TYPE.COUNT; depth++)
			{
				int VSCount = 0;
				if (depth == (int)STATE_TYPE.FINAL)
				{
					VSCount = (int)VS_BY_2.COUNT;
				}
				else if (depth == (int)STATE_TYPE.SEMI_FINAL)
				{
					VSCount = (int)VS_BY_4.COUNT;
				}
				else if (depth == (int)STATE_TYPE.OTHER)
				{
					VSCount = (int)VS_BY_8.COUNT;
				}
				for (int column = 0; column < VSCount; column++)
				{
					_goVSTable[depth][column]._vsMark.SetActive(false);
					_goVSTable[depth][column]._ObserverBtn.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Toggles the "vs" child of every root. StartingDirection calls this last, so markers set
		/// by SetActive appear only after the reveal finishes and only within the stage window it
		/// tests.
		/// </summary>
		public void SetActiveVSRoot(bool flag)
		{
			for (int depth = 0; depth < (int)STATE_TYPE.COUNT; depth++)
			{
				util.Find(_goRoot[depth], "vs", false).SetActive(flag);
				util.Find(_goRoot[depth], "vs", false).SetActive(flag);
				util.Find(_goRoot[depth], "vs", false).SetActive(flag);
			}
		}

		/// <summary>
		/// Records the pairing's players, then shows anything only if both players sit at the same
		/// stage and that stage is the tournament's current stage. In that case the mark shows when
		/// neither player is in a game, and the observer button shows when both are; if only one is
		/// playing, neither shows. Comparing with the constant true leaves each flag unchanged.
		/// Example: both at the current stage and both playing gives mark off, button on.
		/// </summary>
		public void SetActive(VS_BY_8 win, USER_TOURNAMENT_PLAYER_INFO player1, USER_TOURNAMENT_PLAYER_INFO player2)
		{
			const bool setActive = true;
			_goVSTable[(int)STATE_TYPE.OTHER][(int)win].playersSeq[0] = player1.accountSeq;
			_goVSTable[(int)STATE_TYPE.OTHER][(int)win].playersSeq[1] = player2.accountSeq;
			if(player1.stage == player2.stage && player1.stage == GameGlobal.Instance().tournamentInfo.stage)
			{
				_goVSTable[(int)STATE_TYPE.OTHER][(int)win]._vsMark.SetActive(!player1.playingGame && (!player2.playingGame ==setActive) );
				_goVSTable[(int)STATE_TYPE.OTHER][(int)win]._ObserverBtn.SetActive(player1.playingGame && (player2.playingGame ==setActive) );
			}
			else
			{
				_goVSTable[(int)STATE_TYPE.OTHER][(int)win]._vsMark.SetActive(false);
				_goVSTable[(int)STATE_TYPE.OTHER][(int)win]._ObserverBtn.SetActive(false);
			}
		}
		/// <summary>
		/// Same rules as the VS_BY_8 overload, applied to the semi-final root.
		/// </summary>
		public void SetActive(VS_BY_4 win, USER_TOURNAMENT_PLAYER_INFO player1, USER_TOURNAMENT_PLAYER_INFO player2)
		{
			const bool setActive = true;
			_goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win].playersSeq[0] = player1.accountSeq;
			_goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win].playersSeq[1] = player2.accountSeq;
			if(player1.stage == player2.stage && player1.stage == GameGlobal.Instance().tournamentInfo.stage)
			{
				_goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win]._vsMark.SetActive(!player1.playingGame && (!player2.playingGame ==setActive) );
				_goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win]._ObserverBtn.SetActive(player1.playingGame && (player2.playingGame == setActive) );
			}
			else
			{
				_goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win]._vsMark.SetActive(false);
				_goVSTable[(int)STATE_TYPE.SEMI_FINAL][(int)win]._ObserverBtn.SetActive(false);
			}
		}
		/// <summary>
		/// Same rules, applied to the single final pairing.
		/// </summary>
		public void SetActive(VS_BY_2 win, USER_TOURNAMENT_PLAYER_INFO player1, USER_TOURNAMENT_PLAYER_INFO player2)
		{
			const bool setActive = true;
			_goVSTable[(int)STATE_TYPE.FINAL][(int)win].playersSeq[0] = player1.accountSeq;
			_goVSTable[(int)STATE_TYPE.FINAL][(int)win].playersSeq[1] = player2.accountSeq;
			if(player1.stage == player2.stage && player1.stage == GameGlobal.Instance().tournamentInfo.stage)
			{
				_goVSTable[(int)STATE_TYPE.FINAL][(int)win]._vsMark.SetActive(!player1.playingGame && (!player2.playingGame ==setActive) );
				_goVSTable[(int)STATE_TYPE.FINAL][(int)win]._ObserverBtn.SetActive(player1.playingGame && (player2.playingGame ==setActive) );
			}
			else
			{
				_goVSTable[(int)STATE_TYPE.FINAL][(int)win]._vsMark.SetActive(false);
				_goVSTable[(int)STATE_TYPE.FINAL][(int)win]._ObserverBtn.SetActive(false);
			}
		}
	}
#endregion


	/// <summary>
	/// Wraps one player slot of a bracket root: portrait, name and guild labels, red/blue side
	/// line, and the abstain and "off" marks. Construct it with the slot's prefab root and call
	/// Initialize once. Then call SetDate on each refresh before SetRedBlue or SetOff.
	/// </summary>
	public class MatchTableList
	{	
		public Animation Animation { get; set;}
		private GameObject gameObject;
		/// <summary>
		/// Holds the object passed to SetDate. SetMatchList_Observer matches it with == against the
		/// group's player list, and SetLine reads its stage.
		/// </summary>
		public USER_TOURNAMENT_PLAYER_INFO _tournamentPlayerInfo;

		private ITEM_UserPic _item_user_pic;
		private GameObject _goAbstain;
		private GameObject _goRedLine;
		private GameObject _goBlueLine;
		private GameObject _goOff;
		private UILabel _lblName;
		private UILabel _lblGuild;

		/// <summary>
		/// True when the last SetDate received a positive account sequence; SetOff treats false as
		/// an empty seat.
		/// </summary>
		private bool _isSetPlayer;

		public MatchTableList(GameObject gameObject)
		{
			this.gameObject = gameObject;
		}
		
		/// <summary>
		/// Both side lines are switched on here and SetDate turns them off again, so their visible
		/// state is decided on each refresh by SetRedBlue and SetOff.
		/// </summary>
		public void Initialize ()
		{
			PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "pivot/front/PI_User", false);
			_item_user_pic = util.GetOrAddComponent<ITEM_UserPic>(prefabInstance.Instance);
			_item_user_pic.Initialize();
			_goAbstain = util.Find(gameObject, "pivot/front/abstain", false);
			_goRedLine = util.Find(gameObject, "pivot/front/line_red", false);
			_goRedLine.SetActive(true);
			_goBlueLine = util.Find(gameObject, "pivot/front/line_blue", false);
			_goBlueLine.SetActive(true);
			_goOff= util.Find(gameObject, "pivot/front/off", false);
			_lblName = util.GetComponent<UILabel>(gameObject, "pivot/front/Name_Label", false);
			_lblGuild = util.GetComponent<UILabel>(gameObject, "pivot/front/Guild_Label", false);
			
			Animation = util.GetComponent<Animation>(gameObject);
		}
		
		/// <summary>
		/// A positive accountSeq fills the portrait; zero or negative clears it and shows the
		/// abstain mark. The side lines and "off" mark are reset so the later SetRedBlue and SetOff
		/// calls start from a known state. The name label is the "s1130" string, then the level
		/// derived from exp, a space and the nickname.
		/// </summary>
		public void SetDate(USER_TOURNAMENT_PLAYER_INFO tournamentPlayerInfo)
		{
			_tournamentPlayerInfo = tournamentPlayerInfo;
			
			_isSetPlayer = 0 < _tournamentPlayerInfo.accountSeq;
			if( _isSetPlayer == true )
			{
				_item_user_pic.Refresh(_tournamentPlayerInfo.accountSeq, _tournamentPlayerInfo.mcc);
			}
			else
			{
				_item_user_pic.SetEmpty();
			}
			_goAbstain.SetActive(!_isSetPlayer);
			_goRedLine.SetActive(false);
			_goBlueLine.SetActive(false);
			_goOff.SetActive(false);
			_lblName.text = StringManager.Instance().GetString("s1130") + DataManager.instance.ExpToUserLevel(_tournamentPlayerInfo.exp) + " " + Utility.ByteToString(_tournamentPlayerInfo.nickName, -1);
			_lblGuild.text = Utility.ByteToString(_tournamentPlayerInfo.guildName, -1);
		}
		
		/// <summary>
		/// Shows exactly one side line: red for the first half of the group, blue for the rest.
		/// </summary>
		public void SetRedBlue(bool isRed)
		{
			const bool setIsRed = true;
			_goRedLine.SetActive(isRed == setIsRed);
			_goBlueLine.SetActive(!(isRed == setIsRed));
		}

		/// <summary>
		/// Dims a slot against its opponent's stage. An empty seat loses its side lines and shrinks
		/// to 0.8 scale. A filled seat whose opponent has a lower stage value gets the "off" mark,
		/// no side lines and 0.8 scale; otherwise it stays full size and unmarked. SetLine likewise
		/// treats a stage below beginStage as a win. Example: own 3 against opponent 2 gives off;
		/// own 2 against opponent 2 gives normal.
		/// </summary>
		public void SetOff(int opponentStage)
		{
			if( !_isSetPlayer)
			{
				_goRedLine.SetActive(false);
				_goBlueLine.SetActive(false);
				_item_user_pic.gameObject.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
			}
			else if( opponentStage < _tournamentPlayerInfo.stage)
			{
				_goOff.SetActive(true);
				_goRedLine.SetActive(false);
				_goBlueLine.SetActive(false);
				_item_user_pic.gameObject.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
			}
			else
			{
				_goOff.SetActive(false);
				_item_user_pic.gameObject.transform.localScale = new Vector3(1f,1f,1f);
			}
		}
	}
	
	/// <summary>
	/// Carries both arguments through StartCoroutine by method name, which accepts a single object
	/// argument.
	/// </summary>
	private class DirectionParameter
	{
		public bool immediately;
		public STATE_TYPE stateType;
	}
	
	/// <summary>
	/// The first call starts the staged setup; later calls refresh the table only after
	/// InitComponent has finished. A call made while setup is still running does nothing, and
	/// CoInitComponent performs the first refresh itself.
	/// </summary>
	public override void Initialize()
	{
		if (!_isInitialized)
		{
			_isInitialized = true;
			base.Initialize();
			StartCoroutine(CoInitComponent());
		}
		else if (_isInitializing)
		{
			SetMatchList_Observer();
		}
	}

	/// <summary>
	/// Holds the wait lock across the multi-frame setup. It binds the match-table and back buttons
	/// once the slots exist, draws the table once, then releases the lock.
	/// </summary>
	IEnumerator CoInitComponent()
	{
		PopupManager.ShowWaitLockPacket();
		yield return StartCoroutine(InitComponent());

		UIEventListener.Get(util.Find(gameObject, "Anchor/tab/btn_tab_Matching", false)).onClick = OnButton_btn_list;
		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title_title/btn_back", false)).onClick = OnButton_btn_back;
		
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");

		SetMatchList_Observer();
		PopupManager.HideWaitLockPacket();
	}

	/// <summary>
	/// Finds the tab buttons and the per-state roots, then builds a MatchTableList for every slot
	/// (2+4+8 = 14), yielding one frame after each. It then hides the ribbon, timer, group buttons
	/// and every team root so that StartingDirection can reveal them. The managers are created last
	/// because they read the filled _goStateRoot.
	/// </summary>
	IEnumerator InitComponent()
	{
		_goTabButton[(int)BUTTONS.INFO] = util.Find(gameObject, "Anchor/tab/btn_tab_Information", false);
		_goTabButton[(int)BUTTONS.RULE] = util.Find(gameObject, "Anchor/tab/bnt_tab_Rule", false);
		_goTabButton[(int)BUTTONS.REWARD] = util.Find(gameObject, "Anchor/tab/btn_tab_Reward", false);
		for (int i = 0; i < (int)BUTTONS.COUNT; i++)
		{
			UIEventListener.Get(_goTabButton[i]).onClick = OnButton_btn_tabs;
		}

		_lblGroup = util.GetComponent<UILabel>(gameObject, "Anchor/Time/RoundLabel", false);
		
		int instanceCount = 0;
		for (int depth = 0; depth < (int)STATE_TYPE.COUNT; depth++)
		{
			_mapPlayerTable[depth] = new Dictionary<int, MatchTableList >();

			int length = GetPlayerCount((STATE_TYPE)depth);
			_goStateRoot[depth] = util.Find(gameObject, string.Format("Anchor/{0}_team", length), false);
			for (int column = 0; column < length; column++)
			{
				PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(_goStateRoot[depth], string.Format("PI_PLAYER{0}", column + 1), false);
				prefabInstance.Initialize();
				// A slot's prefab is either the left or the right table variant. The left one is
				// looked up first, and the right one is used when it is absent.
				GameObject itemRoot = util.Find(prefabInstance.gameObject, "TOURNAMENT_CHARACTER_TABLE_LEFT(Clone)", true);
				if (itemRoot == null)
				{
					itemRoot = util.Find(prefabInstance.gameObject, "TOURNAMENT_CHARACTER_TABLE_RIGHT(Clone)", false);
				}
				_mapPlayerTable[depth].Add(column, new MatchTableList(itemRoot));
				_mapPlayerTable[depth][column].Initialize();
				instanceCount++;
				yield return null;
			}
		}
		
		_goTrophyRibbonObj = util.Find(gameObject, "Anchor/Trophy_Ribbon", false);
		_goTrophyRibbonObj.SetActive(false);
		_goTimeObj = util.Find(gameObject, "Anchor/Time", false);
		_goTimeObj.SetActive(false);

		_goGroupMoveBtnLeft = util.Find(gameObject, "Anchor/NextRoundIconLeft", false);
		_goGroupMoveBtnRight = util.Find(gameObject, "Anchor/NextRoundIconRight", false);
		UIEventListener.Get(_goGroupMoveBtnLeft).onClick = OnButton_btn_GroupMove;
		UIEventListener.Get(_goGroupMoveBtnRight).onClick = OnButton_btn_GroupMove;
		
		_goGroupMoveBtnLeft.SetActive(false);
		_goGroupMoveBtnRight.SetActive(false);
		// All three team roots start hidden; SetData and StartingDirection decide which one is
		// shown.
		util.Find(gameObject, "Anchor/8_team", false).SetActive(false);
		util.Find(gameObject, "Anchor/4_team", false).SetActive(false);
		util.Find(gameObject, "Anchor/2_team", false).SetActive(false);

		_lblLimitTime = util.GetComponent<UILabel>(gameObject, "Anchor/Time/max/time", false);
		_lblButton = util.GetComponent<UILabel>(gameObject, "Anchor/Time/max/label", false);
		
		_lblName = util.GetComponent<UILabel>(gameObject, "Anchor/Trophy_Ribbon/Label", false);
		// Sets the title label from the tournament name bytes, resolved through StringManager.
		_lblName.text = StringManager.Instance().GetString(Utility.ByteToString(GameGlobal.Instance().tournamentInfo.info.sName, -1), null);

		// Each manager is built only once, because its InitComponent adds to dictionaries and must
		// not run twice.
		if (_lineManager == null)
		{
			_lineManager = new LineManager(_goStateRoot);
			_lineManager.InitComponent();
		}
		
		if (_vsManager == null)
		{
			_vsManager = new VSManager(_goStateRoot);
			_vsManager.InitComponent();
		}

		_isInitializing = true;
	}
	
	/// <summary>
	/// Picks one target timestamp from the phase at start, then shows the time left every 0.5 s.
	/// Once the target passes, each tick sends a player info request; END also requests the stage's
	/// match table on each tick, COMPLETE changes scene, and NEXT shows a placeholder time. The
	/// loop runs until stopped, which SetMatchList_Observer does by name before restarting it.
	/// </summary>
	IEnumerator CheckRemainTime()
	{
		long currentTime = TimeManager.GetCurrntUTCTime();
		TIME_TYPE timeType = GetTimeType(currentTime);
		
		TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;
		long time = 0;
		int stageIndex = tournamentInfo.stageIndex;
		switch (timeType)
		{
		case TIME_TYPE.BEFORE_START:
			time = tournamentInfo.info.timestampForStageBegin[stageIndex];
			break;
		case TIME_TYPE.AFTER_START:
			time = tournamentInfo.info.timestampForStageBegin[stageIndex] + tournamentInfo.info.timeForWaiting[stageIndex];
			_isReloadUI = true;
			break;
		case TIME_TYPE.END:
			time = tournamentInfo.info.timestampForStageEnd[stageIndex] + 10;//10초 차이.
			break;
		case TIME_TYPE.NEXT:
			// The next stage's begin is read from stageIndex-1, so stage indexes count down toward
			// 0. At index 0 the target is the end of match play instead.
			if (0 < stageIndex)
			{
				time = tournamentInfo.info.timestampForStageBegin[stageIndex-1];
				_isReloadUI = true;
			}
			else if (stageIndex == 0)
			{
				time = tournamentInfo.info.timestampForDoingMatchEnd;
			}
			break;
		case TIME_TYPE.COMPLETE:
			time = tournamentInfo.info.timestampForShowResultBegin;
			break;
		}
		
		while (true)
		{
			long remainTime = time - TimeManager.GetCurrntUTCTime();
			_lblLimitTime.text = StringManager.Instance().TimeToStr(remainTime, true);
			
			// Negative remainTime means the target has passed; from then on these requests repeat
			// on every tick.
			if (remainTime < 0)
			{
				if (timeType == TIME_TYPE.NEXT)
				{
					_lblLimitTime.text = "--:--:--";
					_lblButton.text = StringManager.Instance().GetString("Tournament_59");
				}
				else if (timeType == TIME_TYPE.COMPLETE)
				{
					GameGlobal.Instance().ChangeSceneTournament();
				}
				else if( timeType == TIME_TYPE.END )
				{
					NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_INFO(tournamentInfo.info.stage);
				}
				
				NetworkProcess.Instance().Send_CG_TOURNAMENT_PLAYER_INFO();
			}
			yield return waitForSeconds05;
		}
	}

	/// <summary>
	/// Maps the group's player count to a bracket root. Any count other than 8, 4 or 2 gives NONE.
	/// </summary>
	STATE_TYPE GetStateType(int playernumInGroup)
	{
		if (playernumInGroup == 8)
		{
			return STATE_TYPE.OTHER;
		}
		if (playernumInGroup == 4)
		{
			return STATE_TYPE.SEMI_FINAL;
		}
		if (playernumInGroup == 2)
		{
			return STATE_TYPE.FINAL;
		}

		return STATE_TYPE.NONE;
	}
	
	/// <summary>
	/// Computes 2^(value+1): FINAL 0 gives 2, SEMI_FINAL 1 gives 4, OTHER 2 gives 8. Mathf.Pow
	/// works in float and the result is cast back to int.
	/// </summary>
	int GetPlayerCount(STATE_TYPE stateType)
	{
		return (int)Mathf.Pow(2, (int)stateType + 1);
	}
	
	//토너먼트 시간 체크
	public TIME_TYPE GetTimeType(long currentTime)
	{
		// Checks windows in order. Before stage begin is BEFORE_START; after begin up to begin
		// plus waiting time (inclusive) is AFTER_START; after that until stage end is END. Past
		// those, a time strictly between match-play end and result display is COMPLETE, stage
		// index 0 is COMPLETE, and anything else is NEXT. Example: with begin 1000, waiting 60 and
		// end 2000, time 1030 gives AFTER_START and 1500 gives END.
		TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;
		int stageIndex = tournamentInfo.stageIndex;
		if (currentTime < tournamentInfo.info.timestampForStageBegin[stageIndex])
		{
			return TIME_TYPE.BEFORE_START;
		}
		if (tournamentInfo.info.timestampForStageBegin[stageIndex] < currentTime
		    && currentTime <= tournamentInfo.info.timestampForStageBegin[stageIndex] + tournamentInfo.info.timeForWaiting[stageIndex])
		{
			return TIME_TYPE.AFTER_START;
		}
		if (tournamentInfo.info.timestampForStageBegin[stageIndex] + tournamentInfo.info.timeForWaiting[stageIndex] < currentTime
		    && currentTime < tournamentInfo.info.timestampForStageEnd[stageIndex])
		{
			return TIME_TYPE.END;
		}
		if (currentTime > tournamentInfo.info.timestampForDoingMatchEnd
		    && currentTime < tournamentInfo.info.timestampForShowResultBegin)
		{
			return TIME_TYPE.COMPLETE;
		}
		if (stageIndex == 0)
		{
			return TIME_TYPE.COMPLETE;
		}
		return TIME_TYPE.NEXT;
	}

	/// <summary>
	/// Redraws the whole group from GameGlobal's tournament info: group title, phase label, slots,
	/// red/blue sides, lines and markers, countdown, reveal animation and any pending observer
	/// join. For an applicant during AFTER_START it changes to the tournament room and returns
	/// before drawing anything else. The group buttons are hidden first and shown again at the end
	/// of StartingDirection.
	/// </summary>
	public void SetMatchList_Observer()
	{
		const bool isImmediatelyMove = true;
		
		TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;
		int stage = tournamentInfo.stage;
		
		//그룹 설정
		if (tournamentInfo.IsFinalStage())
		{
			_lblGroup.text = StringManager.Instance().GetString("Tournament_22");
		}
		else
		{
			// Round number = maxStageCount + 1 - stage; for example, maxStageCount 4 and stage 2
			// give round 3.
			_lblGroup.text = string.Format(StringManager.Instance().GetString("Tournament_34"), tournamentInfo.info.maxStageCount + 1 - stage, tournamentInfo.matchTableInGroup.group);
		}

		_goGroupMoveBtnLeft.SetActive(false);
		_goGroupMoveBtnRight.SetActive(false);
		
		switch (GetTimeType(TimeManager.GetCurrntUTCTime()))
		{
		case TIME_TYPE.BEFORE_START:
			_lblButton.text = StringManager.Instance().GetString("Tournament_30");
			break;
		case TIME_TYPE.AFTER_START:
			_lblButton.text = StringManager.Instance().GetString("Tournament_31");
			if( tournamentInfo.IsCurrentRoundApplicant() )
			{
				GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM);
				return;
			}
			break;
		case TIME_TYPE.END:
			_lblButton.text = string.Format(StringManager.Instance().GetString("Tournament_32"), tournamentInfo.info.maxStageCount + 1 - stage);
			break;
		case TIME_TYPE.NEXT:
			if (0 < tournamentInfo.stageIndex)
			{
				if (tournamentInfo.stageIndex - 1 == 0)
				{
					_lblButton.text = StringManager.Instance().GetString("Tournament_87");
				}
				else
				{
					// The next round number uses +2, one more than the current round that END
					// shows. A move from stage index 1 to 0 uses the separate "Tournament_87"
					// label instead.
					_lblButton.text = string.Format(StringManager.Instance().GetString("Tournament_33"), tournamentInfo.info.maxStageCount + 2 - stage);
				}
			}
			else if (tournamentInfo.stageIndex == 0)
			{
				_lblButton.text = StringManager.Instance().GetString("Tournament_59");
			}
			break;
		case TIME_TYPE.COMPLETE:
			_lblLimitTime.text = "--:--:--";
			_lblButton.text = StringManager.Instance().GetString("Tournament_59");
			break;
		}

		// The player count fixes which root and slot table are used for the rest of the refresh.
		STATE_TYPE stateType = GetStateType(tournamentInfo.matchTableInGroup.playernumInGroup);
		SetData(stateType);
		for (int i = 0; i < tournamentInfo.matchTableInGroup.playernumInGroup; i++)
		{
			// The first half of the group is red: slots 0-3 for 8 players, slot 0 for 2 players.
			bool isRed = false;
			if (i < tournamentInfo.matchTableInGroup.playernumInGroup / 2.0f)
			{
				isRed = true;
			}

			for (int j = 0; j < 8; j++)
			{
				// Matches with ==. SetData has just stored players[i] in slot i, so the search
				// finds slot i.
				if (_mapPlayerTable[(int)stateType][j]._tournamentPlayerInfo == tournamentInfo.matchTableInGroup.players[i])
				{
					_mapPlayerTable[(int)stateType][j].SetRedBlue(isRed);
					break;
				}
			}
		}
		SetLine(stateType);
		// The countdown is stopped by name first, so only one runs and it recomputes its target
		// from the current phase.
		StopCoroutine("CheckRemainTime");
		StartCoroutine("CheckRemainTime");
		// An observer request from VSInfo sets IsImmediatelyMatchUpdate, which skips the reveal
		// pauses. The flag is cleared right after, so later refreshes animate normally.
		PlayMatchAnimation(tournamentInfo.IsImmediatelyMatchUpdate == isImmediatelyMove, stateType);
		tournamentInfo.IsImmediatelyMatchUpdate = false;

		// Handles the one-shot observer join requested through VSInfo.Observer. The target is
		// looked up among the first eight players and joined if still in a game, or reported with
		// toast "Tournament_35" if not. It is reset to -1 in either case.
		if (0 < tournamentInfo.observerTargetAccountSeq)
		{
			USER_TOURNAMENT_PLAYER_INFO observerTarget = null;
			for (int i = 0; i < 8; i++)
			{
				if (tournamentInfo.matchTableInGroup.players[i].accountSeq == tournamentInfo.observerTargetAccountSeq)
				{
					observerTarget = tournamentInfo.matchTableInGroup.players[i];
					if(observerTarget.playingGame)
					{
						ObserverHelper.JoinForObserver(observerTarget);
					}
					else
					{
						PopupManager.ShowToastID("Tournament_35");
					}
				}
			}
			tournamentInfo.observerTargetAccountSeq = -1;
		}
	}

	/// <summary>
	/// Until the reveal for the current stage has played, every root is hidden so that
	/// StartingDirection can show the right one with its intro; afterwards only the root for
	/// stateType is shown. Then the first playernumInGroup slots of that root receive their player
	/// data.
	/// </summary>
	void SetData(STATE_TYPE stateType)
	{
		int type = (int)stateType;
		for (int i = 0; i < (int)STATE_TYPE.COUNT; i++)
		{
			if (!_animationPlayedList.ContainsKey(GameGlobal.Instance().tournamentInfo.stage))
			{
				_goStateRoot[i].SetActive(false);
			}
			else
			{
				_goStateRoot[i].SetActive(i == type);
			}
		}

		TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;
		int playernumInGroup = tournamentInfo.matchTableInGroup.playernumInGroup;
		for (int i = 0; i < playernumInGroup; i++)
		{
			if (_mapPlayerTable[type] != null)
			{
				_mapPlayerTable[type][i].SetDate(tournamentInfo.matchTableInGroup.players[i]);
			}
		}
	}

	/// <summary>
	/// Draws the bracket state from each player's stage, where diff = beginStage - stage counts
	/// rounds won in this group. Example with 8 players: diff 1 lights the player's own line, 2
	/// also the group line, 3 also the red or blue line. VSManager markers and SetOff are then
	/// applied pair by pair. _mapPlayerTable keys 0, 1 and 2 are FINAL, SEMI_FINAL and OTHER.
	/// </summary>
	void SetLine(STATE_TYPE stateType)
	{
		TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;
		_lineManager.SetDeactive();
		switch (stateType)
		{
		case STATE_TYPE.FINAL:
			int diffStage = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[0].stage;
			_lineManager.SetActive(LineManager.LINE_BY_2.WIN_1P, 0 < diffStage);
			diffStage = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[1].stage;
			_lineManager.SetActive(LineManager.LINE_BY_2.WIN_2P, 0 < diffStage);
			break;
		case STATE_TYPE.SEMI_FINAL:
			int diffStage1 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[0].stage;
			_lineManager.SetActive(LineManager.LINE_BY_4.WIN_1P, 0 < diffStage1);
			_lineManager.SetActive(LineManager.LINE_BY_4.WIN_1G, 1 < diffStage1);
			diffStage1 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[1].stage;
			_lineManager.SetActive(LineManager.LINE_BY_4.WIN_2P, 0 < diffStage1);
			_lineManager.SetActive(LineManager.LINE_BY_4.WIN_1G, 1 < diffStage1);
			diffStage1 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[2].stage;
			_lineManager.SetActive(LineManager.LINE_BY_4.WIN_3P, 0 < diffStage1);
			_lineManager.SetActive(LineManager.LINE_BY_4.WIN_2G, 1 < diffStage1);
			diffStage1 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[3].stage;
			_lineManager.SetActive(LineManager.LINE_BY_4.WIN_4P, 0 < diffStage1);
			_lineManager.SetActive(LineManager.LINE_BY_4.WIN_2G, 1 < diffStage1);
			break;
		case STATE_TYPE.OTHER:
			int diffStage2 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[0].stage;
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_1P, 0 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_1G, 1 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_RED, 2 < diffStage2);

			diffStage2 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[1].stage;
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_2P, 0 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_1G, 1 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_RED, 2 < diffStage2);

			diffStage2 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[2].stage;
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_3P, 0 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_2G, 1 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_RED, 2 < diffStage2);

			diffStage2 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[3].stage;
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_4P, 0 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_2G, 1 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_RED, 2 < diffStage2);

			diffStage2 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[4].stage;
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_5P, 0 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_3G, 1 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_BLUE, 2 < diffStage2);

			diffStage2 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[5].stage;
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_6P, 0 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_3G, 1 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_BLUE, 2 < diffStage2);

			diffStage2 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[6].stage;
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_7P, 0 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_4G, 1 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_BLUE, 2 < diffStage2);

			diffStage2 = tournamentInfo.matchTableInGroup.beginStage - tournamentInfo.matchTableInGroup.players[7].stage;
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_8P, 0 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_4G, 1 < diffStage2);
			_lineManager.SetActive(LineManager.LINE_BY_8.WIN_BLUE, 2 < diffStage2);
			break;
		}

		_vsManager.SetDeactive();
		switch (stateType)
		{
		case STATE_TYPE.FINAL:
			// The final has one pairing, and each slot is judged against the other's stage.
			_vsManager.SetActive(VSManager.VS_BY_2.VS_1P_2P, _mapPlayerTable[0][0]._tournamentPlayerInfo, _mapPlayerTable[0][1]._tournamentPlayerInfo);
			_mapPlayerTable[0][0].SetOff(_mapPlayerTable[0][1]._tournamentPlayerInfo.stage);
			_mapPlayerTable[0][1].SetOff(_mapPlayerTable[0][0]._tournamentPlayerInfo.stage);
			break;
		case STATE_TYPE.SEMI_FINAL:
			_vsManager.SetActive(VSManager.VS_BY_4.VS_1P_2P, _mapPlayerTable[1][0]._tournamentPlayerInfo, _mapPlayerTable[1][1]._tournamentPlayerInfo);
			_vsManager.SetActive(VSManager.VS_BY_4.VS_3P_4P, _mapPlayerTable[1][2]._tournamentPlayerInfo, _mapPlayerTable[1][3]._tournamentPlayerInfo);
			// BUTTONS.COUNT is 3, so i takes 0 and 2, covering pairs (0,1) and (2,3).
			for (int i = 0; i < (int)BUTTONS.COUNT; i += 2)
			{
				_mapPlayerTable[1][i].SetOff(_mapPlayerTable[1][i + 1]._tournamentPlayerInfo.stage);
				_mapPlayerTable[1][i + 1].SetOff(_mapPlayerTable[1][i]._tournamentPlayerInfo.stage);
			}
			// A two-slot array (BUTTONS.REWARD is 2) with indexes 0 and 1. It collects the first
			// two of players 0-3 whose stage is below beginStage, that is, the first-round
			// winners. Example: if players 1 and 2 won, it holds {1, 2}; those two are re-judged
			// against each other with SetOff and shown as the 1G vs 2G pairing. With fewer than
			// two winners a slot keeps -1 and the pairing is skipped.
			int[] redOrBlue = new int[(int)BUTTONS.REWARD];
			redOrBlue[(int)BUTTONS.INFO] = -1;
			redOrBlue[(int)BUTTONS.RULE] = -1;
			int count = (int)BUTTONS.INFO;
			for (int i = 0; i < 4; i++)
			{
				if(tournamentInfo.matchTableInGroup.beginStage > tournamentInfo.matchTableInGroup.players[i].stage)
				{
					redOrBlue[count] = i;
					count++;
					if(count >= redOrBlue.Length)
						break;
				}
			}
			
			if (0 <= redOrBlue[(int)BUTTONS.INFO] && 0 <= redOrBlue[(int)BUTTONS.RULE])
			{
				_mapPlayerTable[1][redOrBlue[(int)BUTTONS.INFO]].SetOff(_mapPlayerTable[1][redOrBlue[(int)BUTTONS.RULE]]._tournamentPlayerInfo.stage);
				_mapPlayerTable[1][redOrBlue[(int)BUTTONS.RULE]].SetOff(_mapPlayerTable[1][redOrBlue[(int)BUTTONS.INFO]]._tournamentPlayerInfo.stage);

				_vsManager.SetActive(VSManager.VS_BY_4.VS_1G_2G, _mapPlayerTable[1][redOrBlue[(int)BUTTONS.INFO]]._tournamentPlayerInfo, _mapPlayerTable[1][redOrBlue[(int)BUTTONS.RULE]]._tournamentPlayerInfo);
			}
			break;
		case STATE_TYPE.OTHER:
			// First-round pairs (0,1), (2,3), (4,5) and (6,7) are judged first. Later SetOff calls
			// for the winners overwrite that state with a comparison against their next opponent.
			for (int i = 0; i < 8; i += 2)
			{
				_mapPlayerTable[2][i].SetOff(_mapPlayerTable[2][i + 1]._tournamentPlayerInfo.stage);
				_mapPlayerTable[2][i + 1].SetOff(_mapPlayerTable[2][i]._tournamentPlayerInfo.stage);
			}
			_vsManager.SetActive(VSManager.VS_BY_8.VS_1P_2P, _mapPlayerTable[2][0]._tournamentPlayerInfo, _mapPlayerTable[2][1]._tournamentPlayerInfo);
			_vsManager.SetActive(VSManager.VS_BY_8.VS_3P_4P, _mapPlayerTable[2][2]._tournamentPlayerInfo, _mapPlayerTable[2][3]._tournamentPlayerInfo);
			_vsManager.SetActive(VSManager.VS_BY_8.VS_5P_6P, _mapPlayerTable[2][4]._tournamentPlayerInfo, _mapPlayerTable[2][5]._tournamentPlayerInfo);
			_vsManager.SetActive(VSManager.VS_BY_8.VS_7P_8P, _mapPlayerTable[2][6]._tournamentPlayerInfo, _mapPlayerTable[2][7]._tournamentPlayerInfo);

			// Winners among players 0-3 form the 1G vs 2G pairing, using the same selection as the
			// semi-final case.
			int[] redOrBlue2 = new int[(int)BUTTONS.REWARD];
			redOrBlue2[(int)BUTTONS.INFO] = -1;
			redOrBlue2[(int)BUTTONS.RULE] = -1;
			int count2 = (int)BUTTONS.INFO;
			for (int i = 0; i < 4; i++)
			{
				if(tournamentInfo.matchTableInGroup.beginStage > tournamentInfo.matchTableInGroup.players[i].stage)
				{
					redOrBlue2[count2] = i;
					count2++;
					if(count2 >= redOrBlue2.Length)
						break;
				}
			}
			
			if (0 <= redOrBlue2[(int)BUTTONS.INFO] && 0 <= redOrBlue2[(int)BUTTONS.RULE])
			{
				_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.INFO]].SetOff(_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.RULE]]._tournamentPlayerInfo.stage);
				_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.RULE]].SetOff(_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.INFO]]._tournamentPlayerInfo.stage);

				_vsManager.SetActive(VSManager.VS_BY_8.VS_1G_2G, _mapPlayerTable[2][redOrBlue2[(int)BUTTONS.INFO]]._tournamentPlayerInfo, _mapPlayerTable[2][redOrBlue2[(int)BUTTONS.RULE]]._tournamentPlayerInfo);
			}
			
			// Same selection over players 4-7 for the 3G vs 4G pairing; the array and counter are
			// reset first.
			redOrBlue2[(int)BUTTONS.INFO] = -1;
			redOrBlue2[(int)BUTTONS.RULE] = -1;
			count2 = (int)BUTTONS.INFO;
			for (int i = 4; i < 8; i++)
			{
				if(tournamentInfo.matchTableInGroup.beginStage > tournamentInfo.matchTableInGroup.players[i].stage)
				{
					redOrBlue2[count2] = i;
					count2++;
					if(count2 >= redOrBlue2.Length)
						break;
				}
			}
			
			if (0 <= redOrBlue2[(int)BUTTONS.INFO] && 0 <= redOrBlue2[(int)BUTTONS.RULE])
			{
				_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.INFO]].SetOff(_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.RULE]]._tournamentPlayerInfo.stage);
				_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.RULE]].SetOff(_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.INFO]]._tournamentPlayerInfo.stage);

				_vsManager.SetActive(VSManager.VS_BY_8.VS_3G_4G, _mapPlayerTable[2][redOrBlue2[(int)BUTTONS.INFO]]._tournamentPlayerInfo, _mapPlayerTable[2][redOrBlue2[(int)BUTTONS.RULE]]._tournamentPlayerInfo);
			}
			
			// Players whose stage is below beginStage - 1 have won twice. The first two such
			// players anywhere in 0-7 form the red vs blue pairing.
			redOrBlue2[(int)BUTTONS.INFO] = -1;
			redOrBlue2[(int)BUTTONS.RULE] = -1;
			count2 = (int)BUTTONS.INFO;
			for (int i = 0; i < 8; i++)
			{
				if(tournamentInfo.matchTableInGroup.beginStage - 1 > tournamentInfo.matchTableInGroup.players[i].stage)
				{
					redOrBlue2[count2] = i;
					count2++;
					if(count2 >= redOrBlue2.Length)
						break;
				}
			}
			
			if (0 <= redOrBlue2[(int)BUTTONS.INFO] && 0 <= redOrBlue2[(int)BUTTONS.RULE])
			{
				_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.INFO]].SetOff(_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.RULE]]._tournamentPlayerInfo.stage);
				_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.RULE]].SetOff(_mapPlayerTable[2][redOrBlue2[(int)BUTTONS.INFO]]._tournamentPlayerInfo.stage);

				_vsManager.SetActive(VSManager.VS_BY_8.VS_RED_BLUE, _mapPlayerTable[2][redOrBlue2[(int)BUTTONS.INFO]]._tournamentPlayerInfo, _mapPlayerTable[2][redOrBlue2[(int)BUTTONS.RULE]]._tournamentPlayerInfo);
			}
			break;
		}
	}

	/// <summary>
	/// StartingDirection is started by name so it can be stopped by name. A refresh therefore
	/// cancels a reveal still in progress and starts over with the new parameters.
	/// </summary>
	void PlayMatchAnimation(bool immediately_, STATE_TYPE stateType_)
	{
		DirectionParameter parameter = new DirectionParameter();
		parameter.immediately = immediately_;
		parameter.stateType = stateType_;
		
		StopCoroutine("StartingDirection");
		StartCoroutine("StartingDirection", parameter);
	}

	//start 발표 애니메이션
	Dictionary<int, bool> _animationPlayedList = new Dictionary<int, bool>();
	/// <summary>
	/// _animationPlayedList above records the stages whose intro has played. The intro runs once
	/// per stage: ribbon, timer stamp, then the team root with its star animation, 0.5 s apart. The
	/// stage is recorded before the root is shown, which also lets SetData show roots directly
	/// afterwards. Then the line waves play, group buttons appear when the match table has more
	/// than one group, and after an optional 0.6 s the VS markers show only if now is after stage
	/// begin and not after stage end.
	/// </summary>
	IEnumerator StartingDirection(object parameter_)
	{
		DirectionParameter parameter = parameter_ as DirectionParameter;
		STATE_TYPE stateType = parameter.stateType;
		bool immediately = parameter.immediately;
		TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;
		int stage = tournamentInfo.stage;
		
		if (!_animationPlayedList.ContainsKey(stage))
		{
			yield return new WaitForSeconds(0.5f);
			_animationPlayedList.Add(stage, true);
			_goTrophyRibbonObj.SetActive(true);
			util.GetComponent<Animation>(_goTrophyRibbonObj).Play("common_popup_scale_x");
			yield return new WaitForSeconds(0.5f);
			
			_goTimeObj.SetActive(true);
			util.GetComponent<Animation>(_goTimeObj).Play("common_stamp_in");
			yield return new WaitForSeconds(0.5f);

			switch (stateType)
			{
			case STATE_TYPE.NONE:
				break;
			case STATE_TYPE.FINAL:
				util.Find(gameObject, "Anchor/2_team", false).SetActive(true);
				util.GetComponent<Animation>(util.Find(gameObject, "Anchor/2_team", false)).Play("tournament_list_star_2team");
				break;
			case STATE_TYPE.SEMI_FINAL:
				util.Find(gameObject, "Anchor/4_team", false).SetActive(true);
				util.GetComponent<Animation>(util.Find(gameObject, "Anchor/4_team", false)).Play("tournament_list_star_4team");
				break;
			case STATE_TYPE.OTHER:
				util.Find(gameObject, "Anchor/8_team", false).SetActive(true);
				util.GetComponent<Animation>(util.Find(gameObject, "Anchor/8_team", false)).Play("tournament_list_star_8team");
				break;
			}
		}

		yield return StartCoroutine(_lineManager.StartingDirection(immediately));

		_goGroupMoveBtnLeft.SetActive(tournamentInfo.matchTableInfo.groupCount > 1);
		_goGroupMoveBtnRight.SetActive(tournamentInfo.matchTableInfo.groupCount > 1);
		if (!immediately)
		{
			yield return new WaitForSeconds(0.6f);
		}
		_vsManager.SetActiveVSRoot(tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex] < TimeManager.GetCurrntUTCTime()
				    && !(TimeManager.GetCurrntUTCTime() > tournamentInfo.info.timestampForStageEnd[tournamentInfo.stageIndex]));
	}
	
	/// <summary>
	/// The back action is ignored while a tutorial is playing.
	/// </summary>
	private void OnButton_btn_back(GameObject btnobj)
	{
		if(_sceneMsg.IsPlayingTutorial())
			return;
		GameGlobal.Instance().PrevScene();
	}
	
	/// <summary>
	/// Identifies the tab by comparing the sender with the stored button objects and opens the
	/// matching popup; any other sender does nothing.
	/// </summary>
	private void OnButton_btn_tabs(GameObject btnobj)
	{
		if (_goTabButton[(int)BUTTONS.INFO] == btnobj)
		{// 정보
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.TOURNAMENT_INFO,
			});
		}
		else if (_goTabButton[(int)BUTTONS.RULE] == btnobj)
		{//규칙
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.TOURNAMENT_RULE,
			});
		}
		else if (_goTabButton[(int)BUTTONS.REWARD] == btnobj)
		{//보상
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.TOURNAMENT_REWARD,
			});
		}
	}
	
	private void OnButton_btn_list(GameObject btnobj)
	{
		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.TOURNAMENT_MATCH_TABLE,
		});
	}

	/// <summary>
	/// Cycles through groups 1..groupCount with wrap-around and requests that group's table for the
	/// current stage. Example with groupCount 4: left from 1 gives 4, right from 4 gives 1, right
	/// from 2 gives 3.
	/// </summary>
	private void OnButton_btn_GroupMove(GameObject go)
	{
		TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;
		int stage = tournamentInfo.stage;
		int maxStageIndex = tournamentInfo.info.maxStageCount;
		stage = stage <= maxStageIndex ? stage : maxStageIndex;
		int groupIndex = tournamentInfo.matchTableInGroup.group;
		
		if (go == _goGroupMoveBtnLeft)
		{
			if (groupIndex - 1 <= 0)
			{
				groupIndex = tournamentInfo.matchTableInfo.groupCount;
			}
			else
			{
				groupIndex -= 1;
			}
		}
		else if (go == _goGroupMoveBtnRight)
		{
			if (groupIndex + 1 > tournamentInfo.matchTableInfo.groupCount)
			{
				groupIndex = 1;
			}
			else
			{
				groupIndex += 1;
			}
		}
		else
		{
			// Any other sender sends no request.
			return;
		}

		NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP(tournamentInfo.stage, groupIndex);
	}
}
