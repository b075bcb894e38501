/*
 * Billing reply to an in-app item grant, reading an error code, dollar price, product id and
 * specific type after the base parse. Two nested blocks follow, each built only when its node is
 * present. When a node is absent, promoCharData or mallData stays null. Inside the mall block, the
 * user mall info is optional in the same way.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class PacketReceiveGiveMeInAppItem : BaseBillingReceivePacket
	{
		public enum SPECIFIC_TYPE
		{
			NONE = 0,
			PROMOTION_CHARACTER = 1,
		}

		public class PromoCharData
		{
			public long createdSeq;
			public int charItemInfoID;
			public int charGrade;
		}

		public class MallData
		{
			public bool isMallDataProcess;
			public bool isSuccess;
			public USER_MALL_INFO resultUserMallInfo;
		}

		public int dradevoErrorCode;
		public double priceDollar;
		public string product_id;
		/// <summary>
		/// Defaults to NONE, but the parse casts whatever integer arrives, so it can hold a value
		/// matching no member.
		/// </summary>
		public SPECIFIC_TYPE specificType = SPECIFIC_TYPE.NONE;
		public PromoCharData promoCharData;
		public MallData mallData;

		public PacketReceiveGiveMeInAppItem() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			dradevoErrorCode = root["dradevoErrorCode"].AsInt;
			priceDollar = root["priceDollar"].AsDouble;
			product_id = root["product_id"].Value;
			specificType = (SPECIFIC_TYPE)root["specificType"].AsInt;

			// Read the three promotion fields only after confirming the node exists.
			JSONNode promoNode = root["promoCharData"];
			if (promoNode != null)
			{
				promoCharData = new PromoCharData();
				promoCharData.createdSeq = promoNode["createdSeq"].AsLong;
				promoCharData.charItemInfoID = promoNode["charItemInfoID"].AsInt;
				promoCharData.charGrade = promoNode["charGrade"].AsInt;
			}

			JSONNode mallNode = root["mallData"];
			if (mallNode != null)
			{
				mallData = new MallData();
				mallData.isMallDataProcess = mallNode["isMallDataProcess"].AsBool;
				mallData.isSuccess = mallNode["isSuccess"].AsBool;
				JSONNode userMallNode = mallNode["resultUserMallInfo"];
				// The node can be absent even when mallData exists, and in that case
				// resultUserMallInfo stays null.
				if (userMallNode != null)
				{
					mallData.resultUserMallInfo = new USER_MALL_INFO();
					mallData.resultUserMallInfo.ParseJson(userMallNode);
				}
			}
		}
	}
}
