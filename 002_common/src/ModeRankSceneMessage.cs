/*
 * Describes the ranking scene with the GUImode_ranking component and its prefab. Awake runs
 * Initialize, registers ReceiverObj so an auto match packet moves to the room scene, and then
 * builds the rank list under the scene's Rank object.
 */
using UnityEngine;
using static Define;

public class ModeRankSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE	_SceneType {  get { return GameGlobal.SCENE.SCENE_MODE_RANKING; } }
    public override string				_ComponentName		{ get { return typeof(GUImode_ranking).Name; } }
    public override string				_PrefabName			{ get { return "Prefab/MODE_RANKING_UI_ROOT"; } }

    void Awake()
	{
		Initialize();

		NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);

		InitRankInfo();
	}

	void Start()
	{
	}
	
	void Update()
	{
	} 

	public void ReceiverObj(int packetType, object packetObj)
	{
		Packet_GC.PACKET_GC packetId = (Packet_GC.PACKET_GC)packetType;
		switch(packetId)
		{
			case Packet_GC.PACKET_GC.GC_AUTO_MATCH:
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_ROOM, false);
				break;
		}
	}

	// 랭킹 정보를 초기화 한다. 화면에서 관리되는 두가지 상황을 화면에 디스플레이 한다.
	// 1. 수치 제한 있는 경우 - 수치를 디스플레이 하고, 초과시 표시 한다.
	// 2. 수치 제한 없는 경우 - 수치가 0인 상황을 표시 한다.
	public void InitRankInfo()
	{
		bool isTopRank = false;						// True면 무제한(NO TITER) 랭킹

		GameObject goRank = GameObject.Find("Rank");
		Transform normalRank = goRank.transform.FindChild("NormalRank");
		Transform topRank = goRank.transform.FindChild("TopRank");
		// With isTopRank fixed at false, only the normal rank list is shown and the top rank
		// branch never runs.
		normalRank.gameObject.SetActive(!isTopRank);
		topRank.gameObject.SetActive(isTopRank);

		if (isTopRank)
		{
			GameObject goTopRankGrade = GameObject.Find("TopRankGrade");
			UILabel lblTorRankGrade = goTopRankGrade.GetComponent<UILabel>();
			lblTorRankGrade.text = "0";
		}
		else
		{
			GameObject prefabRankGrade =  ResourceManager.Load("Prefab/MODE_RANK_GRADE") as GameObject;
			Transform gridRankList = normalRank.FindChild("Grid");
			// Adds 25 rows counting down, so the first child shows rank 25 and the last shows rank
			// 1; Reposition then lays the children out in the grid.
			for (int i = 0; i < 25; ++i)
			{
				GameObject rankGrade = NGUITools.AddChild(gridRankList.gameObject, prefabRankGrade);
				ModeRankInfo	rankInfo = rankGrade.GetComponent<ModeRankInfo>();
				rankInfo.UpdateRankInfo(25 - i);
			}

			UIGrid grid = gridRankList.GetComponent<UIGrid>();
			grid.Reposition();
		}
	}
}
