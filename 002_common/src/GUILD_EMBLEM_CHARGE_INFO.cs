/// <summary>
/// One charge preset of a guild emblem (DataManager._guildEmblemChargeMap[emblemID], preset 1 at
/// index 0): paying chargeItemInfo adds addCharge to the emblem's charge and gives the member
/// rewardInfo and addDonatePoint. A preset with addCharge -1 or less is not offered.
/// </summary>
public class GUILD_EMBLEM_CHARGE_INFO
{
    public class ChargeItemInfo
    {
        public Define.ITEM_TYPE itemType;
        public int itemInfoID;
        public long itemValue;
    }

    public long addCharge;
    public ChargeItemInfo chargeItemInfo = new ChargeItemInfo();
    public REWARD_ITEM_INFO rewardInfo = new REWARD_ITEM_INFO();
    public long addDonatePoint;
}
