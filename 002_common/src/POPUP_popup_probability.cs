/*
 * Builds the list shown in a probability popup. OnInitialized sets up the close button and a
 * reusable grid, then asks the server for probability info, sending the item type, id and count
 * from the popup argument. On a successful reply, one of four parsers is chosen by item type. It
 * reads the JSON into per-ticket maps or dice lists and flattens them into _lstItemProbability, a
 * sequence of header, filler and item rows. The grid is sized to that list only after parsing, and
 * OnGridItemActive binds each visible row by index. Every parser clears _lstItemProbability before
 * filling it, so the list always reflects the latest reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class POPUP_popup_probability : POPUP_Base
{
    /// <summary>
    /// Per-item weights for a character ticket. probList holds one integer weight per grade slot,
    /// filled by position from the server's probArray; slots the array does not reach stay 0.
    /// </summary>
    public class CharacterProb
    {
        public int itemID;
        public int[] probList = new int[11];
    }
    /// <summary>
    /// An id paired with an integer weight. The dice-count list reuses itemID to hold a count
    /// rather than an item id.
    /// </summary>
    public class ItemProb
    {
        public int itemID;
        public int probValue;
    }
    /// <summary>
    /// Read from _PopupInfo.arg in OnInitialized. itemType chooses the parser and the title, and
    /// all three fields are forwarded to the server request.
    /// </summary>
    public class ProbabilityArg
    {
        public int itemType;
        public int itemId;
        public long itemCount;
    }

    /// <summary>
    /// One grid row, read according to infoType. A ticket header row uses itemID plus
    /// minCount/maxCount. Title and filler rows use a POPUP_PROBABILITY_TYPE value. Item rows carry
    /// itemProbID, itemProbGrade and a share already divided by its section's total weight.
    /// </summary>
    public class ItemProbabilityData
    {
        public int infoType;        // 0 – 티켓명, 8 - 주사위


        #region ticket info;
        public int itemID;
        /// <summary>
        /// Lowest and highest position in _lstTicket covered by this header; the grouping loop in
        /// each ticket parser sets them.
        /// </summary>
        public int minCount;
        public int maxCount;
        #endregion

        #region item info
        public int itemProbID;       // 아이템 고유 ID
        public int itemProbGrade;    // 확률이 정의된 아이템의 grade - -1이면 grade 무시
        public double itemProbValue;  // 아이템 확률 (0~1)
        #endregion
    }

    /// <summary>
    /// Given OnGridItemActive as its row callback; its row count is set by ResetPosition after
    /// parsing.
    /// </summary>
    private UIGridReuse _uiGridReuse = null;

    //티켓 목록
    List<int> _lstTicket = new List<int>();

    //캐릭터 ticket별 확률 정보
    Dictionary<int, List<CharacterProb>> _mapCharProb = new Dictionary<int, List<CharacterProb>>();

    //스킬카드 ticket별 확률 정보
    Dictionary<int, List<ItemProb>> _mapSkillProb = new Dictionary<int, List<ItemProb>>();

    //주사위 정보
    List<ItemProb> _lstDice = new List<ItemProb>();
    /// <summary>
    /// _lstDice and _lstDiceCount are filled only by ParseDiceTicket and are never cleared in this
    /// class.
    /// </summary>
    List<ItemProb> _lstDiceCount = new List<ItemProb>();

    //상점 타입 정보
    Dictionary<int, List<ItemProb>> _mapGoodsProb = new Dictionary<int, List<ItemProb>>();

    // Grid 설정 매개변수.
    List<ItemProbabilityData> _lstItemProbability = new List<ItemProbabilityData>();
    /// <summary>
    /// Runs once when the popup opens. The grid is not sized until the reply arrives, so the list
    /// is empty until then.
    /// </summary>
    public override void OnInitialized()
    {
        base.OnInitialized();
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;
        // The method name is passed as a string here, so it must stay identical to the handler's
        // real name.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        // Prefab and row callback are set before the reply below first calls ResetPosition.
        _uiGridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "Anchor/ScrollView/Grid");
        _uiGridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Probability/ITEM_PROBABILITY") as GameObject;
        _uiGridReuse.Initialize(OnGridItemActive);

        // Explicit cast: an argument of any other type throws InvalidCastException here.
        ProbabilityArg arg = (POPUP_popup_probability.ProbabilityArg)_PopupInfo.arg;

        //확률 정보 요청
        WebNetworkMgr.instance.SendMiscGetItemProbabilityInfo((ObveVik.PacketWrapper pw) =>
        {
            // Stops before any UI work when util.Disconnected(this) is true.
            if (util.Disconnected(this))
                return;

            if (!pw._Success)
            {
                // On a failed reply ResetPosition and Show are never called, so the list stays
                // empty and the title is not set.
                return;
            }

            //티켓 목록 초기화
            _lstTicket.Clear();

            //티켓 목록 파싱
            if (arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET)
            {
                // An item type that matches none of the four branches leaves _lstItemProbability
                // untouched, which is empty on first open, and still sizes the grid and sets the
                // title.
                ParseCharacterTicket(pw._JsonRoot);
            }
            else if (arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET)
            {
                ParseSkillCardTicket(pw._JsonRoot);
            }
            else if (arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST_TICKET)
            {
                ParseDiceTicket(pw._JsonRoot);
            }
            else if (arg.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET)
            {
                ParseGoodsTicket(pw._JsonRoot);
            }

            //Reuse 갯수 설정
            _uiGridReuse.ResetPosition(_lstItemProbability.Count);
            //UI init
            Show(arg.itemType);

        }, arg.itemType, arg.itemId, arg.itemCount);
    }

    //캐릭터 ticket 정보 파싱
    void ParseCharacterTicket(JSONNode root)
    {
        //티켓 카운트(티켓명 출력 기준) 파싱
        JSONClass lstTicketNode = root["lstCountProbInfo"].AsObject;
        // The values of lstCountProbInfo, in enumeration order, give the ticket id for each
        // position. The grouping loop below depends on that order.
        if (lstTicketNode != null)
        {
            var itor = lstTicketNode.GetEnumerator();
            while (itor.MoveNext())
            {
                KeyValuePair<string, JSONNode> ticket = (KeyValuePair<string, JSONNode>)itor.Current;
                // Appends to the shared _lstTicket, which the reply handler cleared just before
                // calling the parser. A non-numeric value makes int.Parse throw out of the reply
                // callback.
                _lstTicket.Add(int.Parse(ticket.Value));
            }
        }

        //티켓별 확률 목록 파싱
        JSONClass lstItemProbablityInfoNode = root["lstItemProbablityInfo"].AsObject;
        if (lstItemProbablityInfoNode != null)
        {
            var itor = lstItemProbablityInfoNode.GetEnumerator();
            while (itor.MoveNext())
            {
                KeyValuePair<string, JSONNode> ticket = (KeyValuePair<string, JSONNode>)itor.Current;
                List<CharacterProb> prob = new List<CharacterProb>();
                JSONArray node = ticket.Value.AsArray;
                for (int i = 0; i < node.Count; ++i)
                {
                    // Each array entry is read as a JSON object and its keys are scanned one by
                    // one. Unknown keys are ignored, and a missing key leaves its field at 0.
                    JSONClass _node = node[i] as JSONClass;
                    var _itor = _node.GetEnumerator();

                    CharacterProb _probInfo = new CharacterProb();
                    while (_itor.MoveNext())
                    {
                        KeyValuePair<string, JSONNode> nodeInfo = (KeyValuePair<string, JSONNode>)_itor.Current;
                        //아이템 ID
                        if (nodeInfo.Key == "itemInfoID")
                        {
                            _probInfo.itemID = int.Parse(nodeInfo.Value.Value);
                        }
                        //아이템 확률
                        else if (nodeInfo.Key == "probArray")
                        {
                            JSONArray probArray = nodeInfo.Value.AsArray;
                            for (int j = 0; j < probArray.Count; ++j)
                            {
                                // Weights are stored from index 0 in array order. A character
                                // whose weights are all 0 produces no rows.
                                _probInfo.probList[j] = int.Parse(probArray[j].Value);
                            }
                        }
                    }
                    prob.Add(_probInfo);
                }

                // Ticket ids come from the object keys. The ContainsKey guard keeps the first list
                // stored for an id and drops any later one.
                int ticketId = int.Parse(ticket.Key);
                if (!_mapCharProb.ContainsKey(ticketId))
                {
                    _mapCharProb.Add(ticketId, prob);
                }

            }
        }

        //리스트 설정
        //티켓 개별로 데이터 생성
        List<ItemProbabilityData> datas = new List<ItemProbabilityData>();
        // Walks _lstTicket from the end and merges runs of equal ids into one header. maxCount
        // keeps the run's last index while minCount is lowered as the run grows. Example: [5, 7,
        // 7] gives i=2 a new row {7, 2..2}; at i=1 the id matches, so min becomes 1; at i=0 a new
        // row {5, 0..0} is made. Headers therefore come out in reverse order of position. Only
        // neighbouring equal ids merge, so [7, 5, 7] makes three headers.
        for (int i = _lstTicket.Count - 1; i >= 0; --i)
        {
            //먼저 넣을때(카운트가 1)
            if (i == _lstTicket.Count - 1)
            {
                // The first row is made at the last index. The datas[datas.Count - 1] lookups
                // below therefore always have a row to compare with.
                ItemProbabilityData data = new ItemProbabilityData();
                data.infoType = 0;
                data.itemID = _lstTicket[i];
                data.minCount = i;
                data.maxCount = i;
                datas.Add(data);
            }
            //이전 데이터와 같다면(카운트 연장)
            else if (datas[datas.Count - 1].itemID == _lstTicket[i])
            {
                // Extending a run only lowers minCount; maxCount stays at the index where the run
                // started.
                datas[datas.Count - 1].minCount = i;
            }
            //이전 데이터와 다르다면(해당 티켓 데이터 생성)
            else
            {
                ItemProbabilityData data = new ItemProbabilityData();
                data.infoType = 0;
                data.itemID = _lstTicket[i];
                data.minCount = i;
                data.maxCount = i;
                datas.Add(data);
            }
        }

        // Rows are rebuilt from scratch: each header is followed by one filler row and then that
        // ticket's item rows.
        _lstItemProbability.Clear();

        //티켓별로 출력
        for (int i = 0; i < datas.Count; ++i)
        {
            //티켓 출력
            _lstItemProbability.Add(datas[i]);

            // 상자 타입, 리스트에서 필요한 데이터 추가.
            {
                // -3 : 리스트에서 일정 부분 title로 넣어서 두칸씩 렌더 해야함.
                ItemProbabilityData data = new ItemProbabilityData();
                data.infoType = (int)Define.POPUP_PROBABILITY_TYPE.PPT_TITLE_EMPTY; // 널빈 공간 추가.
                // The filler row stores the ticket item type in itemID, not a ticket id.
                data.itemID = (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET;
                _lstItemProbability.Add(data);
            }

            //캐릭터 출력
            int itemId = datas[i].itemID;
            // A header whose ticket id is missing from _mapCharProb gets only its filler row and
            // no item rows.
            if (_mapCharProb.ContainsKey(itemId))
            {
                List<CharacterProb> characterProbs = _mapCharProb[itemId];
                // The denominator sums every grade weight of every character under this ticket.
                // Each row's value is therefore one grade's share of the whole ticket. Example:
                // weights 3 and 1 for one character and 4 for another give valueSum 8 and values
                // 0.375, 0.125 and 0.5.
                double valueSum = 0.0;

                //캐릭터 확률 계산
                for (int j = 0; j < characterProbs.Count; ++j)
                {
                    CharacterProb item = characterProbs[j];
                    for (int k = 0; k < 11; ++k)
                    {
                        valueSum += item.probList[k];
                    }
                }
                for (int j = 0; j < characterProbs.Count; ++j)
                {
                    CharacterProb item = characterProbs[j];
                    //등급 별 출력
                    for (int k = 0; k < 11; ++k)
                    {
                        //일단 확률이 없으면 패스
                        if (item.probList[k] == 0)
                            continue;
                        //잘못 된 아이템 ID가 들어오면 패스 
                        if (item.itemID <= 0)
                            continue;

                        ItemProbabilityData data = new ItemProbabilityData();
                        data.infoType = (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET;
                        data.itemProbID = item.itemID;
                        // The grade is the slot index k, so one character yields one row for each
                        // slot with a nonzero weight.
                        data.itemProbGrade = k;
                        data.itemProbValue = ((double)item.probList[k] / valueSum);

                        _lstItemProbability.Add(data);
                    }
                }
            }
        }
    }
    //스킬카드 ticket 정보 파싱
    void ParseSkillCardTicket(JSONNode root)
    {
        //티켓 카운트(티켓명 출력 기준) 파싱
        JSONClass lstTicketNode = root["lstCountProbInfo"].AsObject;
        // Same two stages as the character parser, but each entry carries a single probValue
        // instead of a per-grade array.
        if (lstTicketNode != null)
        {
            var itor = lstTicketNode.GetEnumerator();
            while (itor.MoveNext())
            {
                KeyValuePair<string, JSONNode> ticket = (KeyValuePair<string, JSONNode>)itor.Current;
                _lstTicket.Add(int.Parse(ticket.Value));
            }
        }

        //티켓별 확률 목록 파싱
        JSONClass lstItemProbablityInfoNode = root["lstItemProbablityInfo"].AsObject;
        if (lstItemProbablityInfoNode != null)
        {
            var itor = lstItemProbablityInfoNode.GetEnumerator();
            while (itor.MoveNext())
            {
                KeyValuePair<string, JSONNode> ticket = (KeyValuePair<string, JSONNode>)itor.Current;
                List<ItemProb> prob = new List<ItemProb>();
                JSONArray node = ticket.Value.AsArray;
                for (int i = 0; i < node.Count; ++i)
                {
                    JSONClass _node = node[i] as JSONClass;
                    var _itor = _node.GetEnumerator();

                    ItemProb _probInfo = new ItemProb();
                    while (_itor.MoveNext())
                    {
                        KeyValuePair<string, JSONNode> nodeInfo = (KeyValuePair<string, JSONNode>)_itor.Current;
                        //아이템 ID
                        if (nodeInfo.Key == "itemInfoID")
                        {
                            _probInfo.itemID = int.Parse(nodeInfo.Value.Value);
                        }
                        //아이템 확률
                        else if (nodeInfo.Key == "probValue")
                        {
                            // An entry without probValue keeps 0, and one without itemInfoID keeps
                            // id 0; the row loop skips both.
                            _probInfo.probValue = int.Parse(nodeInfo.Value.Value);
                        }
                    }
                    prob.Add(_probInfo);
                }

                int ticketId = int.Parse(ticket.Key);
                if (!_mapSkillProb.ContainsKey(ticketId))
                {
                    _mapSkillProb.Add(ticketId, prob);
                }

            }
        }

        //리스트 설정
        //티켓 개별로 데이터 생성
        List<ItemProbabilityData> datas = new List<ItemProbabilityData>();
        // Same run merging as for characters: neighbouring equal ticket ids become one header with
        // a minCount..maxCount range.
        for (int i = _lstTicket.Count - 1; i >= 0; --i)
        {
            //먼저 넣을때(카운트가 1)
            if (i == _lstTicket.Count - 1)
            {
                ItemProbabilityData data = new ItemProbabilityData();
                data.infoType = 0;
                data.itemID = _lstTicket[i];
                data.minCount = i;
                data.maxCount = i;
                datas.Add(data);
            }
            //이전 데이터와 같다면(카운트 연장)
            else if (datas[datas.Count - 1].itemID == _lstTicket[i])
            {
                datas[datas.Count - 1].minCount = i;
            }
            //이전 데이터와 다르다면(해당 티켓 데이터 생성)
            else
            {
                ItemProbabilityData data = new ItemProbabilityData();
                data.infoType = 0;
                data.itemID = _lstTicket[i];
                data.minCount = i;
                data.maxCount = i;
                datas.Add(data);
            }
        }

        _lstItemProbability.Clear();

        //티켓별로 출력
        for (int i = 0; i < datas.Count; ++i)
        {
            //티켓 출력
            _lstItemProbability.Add(datas[i]);

            // 상자 타입, 리스트에서 필요한 데이터 추가. ( 바로 뒤에 추가하면, reuse 구조에서 이상한 리스트를 만들 수 있음. ( 세로 정렬과 같은 케이스에서 발생 )
            {
                // -3 : 리스트에서 일정 부분 title로 넣어서 두칸씩 렌더 해야함.
                ItemProbabilityData data = new ItemProbabilityData();
                data.infoType = (int)Define.POPUP_PROBABILITY_TYPE.PPT_TITLE_EMPTY; // 널빈 공간 추가.
                data.itemID = (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET;
                _lstItemProbability.Add(data);
            }

            //스킬카드 출력
            int itemId = datas[i].itemID;
            if (_mapSkillProb.ContainsKey(itemId))
            {
                List<ItemProb> skillProbs = _mapSkillProb[itemId];
                // Shares are per ticket. Example: weights 2, 0 and 6 give valueSum 8, so two rows
                // at 0.25 and 0.75; the zero entry is skipped but adds nothing to the sum.
                double valueSum = 0.0;

                //스킬카드 확률 계산
                for (int j = 0; j < skillProbs.Count; ++j)
                {
                    valueSum += skillProbs[j].probValue;
                }

                for (int j = 0; j < skillProbs.Count; ++j)
                {
                    ItemProb item = skillProbs[j];
                    //잘못된 데이터 무시
                    if (item.probValue == 0)
                        continue;
                    if (item.itemID <= 0)
                        continue;

                    ItemProbabilityData data = new ItemProbabilityData();
                    data.infoType = (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET;
                    data.itemProbID = item.itemID;
                    data.itemProbGrade = -1;
                    data.itemProbValue = ((double)item.probValue / (double)valueSum);

                    _lstItemProbability.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the ticket parsers, this builds two fixed sections and does not use _lstTicket: a
    /// dice title with its item rows, then a count title with count rows. Every array under any key
    /// of lstCountProbInfo feeds _lstDice, and every array under lstItemProbablityInfo feeds
    /// _lstDiceCount. Entries from several keys are therefore pooled into one section each.
    /// </summary>
    void ParseDiceTicket(JSONNode root)
    {
        //파싱
        JSONClass lstCountProbInfoNode = root["lstCountProbInfo"].AsObject;
        if (lstCountProbInfoNode != null)
        {
            var itor = lstCountProbInfoNode.GetEnumerator();
            while (itor.MoveNext())
            {
                KeyValuePair<string, JSONNode> ticket = (KeyValuePair<string, JSONNode>)itor.Current;
                JSONArray node = ticket.Value.AsArray;
                foreach (JSONNode _node in node)
                {
                    ItemProb info = new ItemProb();
                    // Keys are read directly by name. A non-numeric itemInfoID or probValue makes
                    // int.Parse throw.
                    info.itemID = int.Parse(_node["itemInfoID"]);
                    info.probValue = int.Parse(_node["probValue"]);

                    _lstDice.Add(info);
                }
            }
        }

        JSONClass lstItemProbablityInfoNode = root["lstItemProbablityInfo"].AsObject;
        if (lstItemProbablityInfoNode != null)
        {
            var itor = lstItemProbablityInfoNode.GetEnumerator();
            while (itor.MoveNext())
            {
                KeyValuePair<string, JSONNode> ticket = (KeyValuePair<string, JSONNode>)itor.Current;
                JSONArray node = ticket.Value.AsArray;
                foreach (JSONNode _node in node)
                {
                    ItemProb info = new ItemProb();
                    // The count is stored in itemID. The row loop below treats itemID <= 0 as
                    // invalid, so a count of 0 is never shown.
                    info.itemID = int.Parse(_node["itemCount"]);
                    info.probValue = int.Parse(_node["probValue"]);

                    _lstDiceCount.Add(info);
                }
            }
        }

        _lstItemProbability.Clear();

        //헤드 - 주사위 제목
        {
            // Each title is followed by a filler row, so a title takes two grid cells as in the
            // ticket sections.
            ItemProbabilityData data = new ItemProbabilityData();
            data.infoType = (int)Define.POPUP_PROBABILITY_TYPE.PPT_TITLE_DICE;
            data.itemID = (int)Define.ITEM_TYPE.ITEM_TYPE_DICE;
            data.minCount = 0;
            data.maxCount = 0;
            _lstItemProbability.Add(data);

            //주사위 ui 출력을 위해 title의 남은 한칸 마저 채우는 용도
            data = new ItemProbabilityData();
            data.infoType = (int)Define.POPUP_PROBABILITY_TYPE.PPT_TITLE_EMPTY;
            data.itemID = (int)Define.ITEM_TYPE.ITEM_TYPE_DICE;
            _lstItemProbability.Add(data);
        }

        //주사위
        double valueSum = 0.0;
        // Entries later skipped for itemID <= 0 still add their weight here. Example: weights 1
        // and 3 with valid ids show 0.25 and 0.75.
        foreach (ItemProb item in _lstDice)
        {
            valueSum += item.probValue;
        }
        for (int i=0; i< _lstDice.Count; ++i)
        {
            ItemProb item = _lstDice[i];
            //잘못된 데이터 무시
            if (item.itemID <= 0 || item.probValue <= 0)
                continue;

            ItemProbabilityData data = new ItemProbabilityData();
            data.infoType = (int)Define.ITEM_TYPE.ITEM_TYPE_DICE;
            data.itemProbID = item.itemID;
            data.itemProbGrade = -1;
            data.itemProbValue = ((double)item.probValue / (double)valueSum);

            _lstItemProbability.Add(data);
        }

        //헤드 - 주사위 개수 제목
        {
            ItemProbabilityData data = new ItemProbabilityData();
            data.infoType = (int)Define.POPUP_PROBABILITY_TYPE.PPT_TITLE_COUNT;
            data.itemID = 18;
            data.minCount = 0;
            data.maxCount = 0;
            _lstItemProbability.Add(data);

            //주사위 ui 출력을 위해 title의 남은 한칸 마저 채우는 용도
            data = new ItemProbabilityData();
            data.infoType = (int)Define.POPUP_PROBABILITY_TYPE.PPT_TITLE_EMPTY;
            data.itemID = 18;
            _lstItemProbability.Add(data);
        }
        //주사위 개수
        valueSum = 0.0;
        // The sum is reset before the count section, so each section is normalised on its own.
        foreach (ItemProb item in _lstDiceCount)
        {
            valueSum += item.probValue;
        }
        for (int i=0; i < _lstDiceCount.Count; ++i)
        {
            ItemProb item = _lstDiceCount[i];
            //잘못된 데이터 무시
            if (item.itemID <= 0 || item.probValue <= 0)
                continue;

            ItemProbabilityData data = new ItemProbabilityData();
            // Count rows take DICE_COUNT_REWARD as infoType instead of an ITEM_TYPE value, and
            // itemProbID holds the count.
            data.infoType = (int)Define.ItemInfoType.DICE_COUNT_REWARD;
            data.itemProbID = item.itemID;
            data.itemProbGrade = -1;
            data.itemProbValue = ((double)item.probValue / (double)valueSum);

            _lstItemProbability.Add(data);
        }
    }

    /// <summary>
    /// Same flow as ParseSkillCardTicket, but with _mapGoodsProb and the goods item type. It reads
    /// ticket positions and per-ticket weight lists, merges runs into headers, then adds a filler
    /// and normalised rows per header.
    /// </summary>
    void ParseGoodsTicket(JSONNode root)
    {
        //티켓 카운트(티켓명 출력 기준) 파싱
        JSONClass lstTicketNode = root["lstCountProbInfo"].AsObject;
        if (lstTicketNode != null)
        {
            var itor = lstTicketNode.GetEnumerator();
            while (itor.MoveNext())
            {
                KeyValuePair<string, JSONNode> ticket = (KeyValuePair<string, JSONNode>)itor.Current;
                _lstTicket.Add(int.Parse(ticket.Value));
            }
        }

        //티켓별 확률 목록 파싱
        JSONClass lstItemProbablityInfoNode = root["lstItemProbablityInfo"].AsObject;
        if (lstItemProbablityInfoNode != null)
        {
            var itor = lstItemProbablityInfoNode.GetEnumerator();
            while (itor.MoveNext())
            {
                KeyValuePair<string, JSONNode> ticket = (KeyValuePair<string, JSONNode>)itor.Current;
                List<ItemProb> prob = new List<ItemProb>();
                JSONArray node = ticket.Value.AsArray;
                for (int i = 0; i < node.Count; ++i)
                {
                    JSONClass _node = node[i] as JSONClass;
                    var _itor = _node.GetEnumerator();

                    ItemProb _probInfo = new ItemProb();
                    while (_itor.MoveNext())
                    {
                        KeyValuePair<string, JSONNode> nodeInfo = (KeyValuePair<string, JSONNode>)_itor.Current;
                        //아이템 ID
                        if (nodeInfo.Key == "itemInfoID")
                        {
                            _probInfo.itemID = int.Parse(nodeInfo.Value.Value);
                        }
                        //아이템 확률
                        else if (nodeInfo.Key == "probValue")
                        {
                            _probInfo.probValue = int.Parse(nodeInfo.Value.Value);
                        }
                    }
                    prob.Add(_probInfo);
                }

                int ticketId = int.Parse(ticket.Key);
                // As in the other ticket parsers, only the first list stored for a ticket id is
                // kept.
                if (!_mapGoodsProb.ContainsKey(ticketId))
                {
                    _mapGoodsProb.Add(ticketId, prob);
                }

            }
        }

        //리스트 설정
        //티켓 개별로 데이터 생성
        List<ItemProbabilityData> datas = new List<ItemProbabilityData>();
        // Same backwards run merging, so headers come out in reverse position order.
        for (int i = _lstTicket.Count - 1; i >= 0; --i)
        {
            //먼저 넣을때(카운트가 1)
            if (i == _lstTicket.Count - 1)
            {
                ItemProbabilityData data = new ItemProbabilityData();
                data.infoType = 0;
                data.itemID = _lstTicket[i];
                data.minCount = i;
                data.maxCount = i;
                datas.Add(data);
            }
            //이전 데이터와 같다면(카운트 연장)
            else if (datas[datas.Count - 1].itemID == _lstTicket[i])
            {
                datas[datas.Count - 1].minCount = i;
            }
            //이전 데이터와 다르다면(해당 티켓 데이터 생성)
            else
            {
                ItemProbabilityData data = new ItemProbabilityData();
                data.infoType = 0;
                data.itemID = _lstTicket[i];
                data.minCount = i;
                data.maxCount = i;
                datas.Add(data);
            }
        }

        _lstItemProbability.Clear();

        //티켓별로 출력
        for (int i = 0; i < datas.Count; ++i)
        {
            //티켓 출력
            _lstItemProbability.Add(datas[i]);

            // 상자 타입, 리스트에서 필요한 데이터 추가.
            {
                // -3 : 리스트에서 일정 부분 title로 넣어서 두칸씩 렌더 해야함.
                ItemProbabilityData data = new ItemProbabilityData();
                data.infoType = (int)Define.POPUP_PROBABILITY_TYPE.PPT_TITLE_EMPTY; // 널빈 공간 추가.
                data.itemID = (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET;
                _lstItemProbability.Add(data);
            }

            //상품 출력
            int itemId = datas[i].itemID;
            if (_mapGoodsProb.ContainsKey(itemId))
            {
                List<ItemProb> goodsProbs = _mapGoodsProb[itemId];
                // Each header's items are divided only by the sum of that ticket's own weights.
                double valueSum = 0.0;

                //상품 확률 계산
                for (int j = 0; j < goodsProbs.Count; ++j)
                {
                    valueSum += goodsProbs[j].probValue;
                }

                for (int j = 0; j < goodsProbs.Count; ++j)
                {
                    ItemProb item = goodsProbs[j];
                    //잘못된 데이터 무시
                    if (item.probValue == 0)
                        continue;
                    if (item.itemID <= 0)
                        continue;

                    ItemProbabilityData data = new ItemProbabilityData();
                    data.infoType = (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET;
                    data.itemProbID = item.itemID;
                    data.itemProbGrade = -1;
                    data.itemProbValue = ((double)item.probValue / (double)valueSum);

                    _lstItemProbability.Add(data);
                }
            }
        }

    }

    /// <summary>
    /// The title comes from the item type alone and is set only after a successful reply.
    /// </summary>
    void Show(int itemType)
    {
        //title 설정
        MojitoLocalize title = util.GetOrAddComponent<MojitoLocalize>(gameObject, "Anchor/title_Bg/label");
        if (title != null)
        {
            title.Set(itemType);
        }
    }

    void OnButton_btn_close(GameObject go)
    {
        // Reached from the close button and, through the string name registered earlier, from the
        // back button.
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnGridItemActive(int index, GameObject go)
    {
        // ITEM_probability is added only if absent, so a GameObject handed back for another index
        // is rebound rather than given a second component.
        var item = util.GetOrAddComponent<ITEM_probability>(go);

        // The index must be below the count passed to ResetPosition.
        item.Initialize(_lstItemProbability[index]);


    }
}
