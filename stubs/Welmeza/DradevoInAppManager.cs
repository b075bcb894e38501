// Stand-in for the publisher's platform SDK (not its code): Welmeza.Billing, the in-app store. Billing
// answers unpaid: the store sets up, knows no products and owns nothing, and a purchase or
// promotion item never succeeds (error -1).
using System;
using System.Collections.Generic;

namespace Welmeza.Billing
{
	public class DradevoInAppItem
	{
		public string productId;
		public string currency;
	}

	public class DradevoInventory
	{
		private List<DradevoInAppItem> m_Items = new List<DradevoInAppItem>();

		public List<DradevoInAppItem> getInventory()
		{
			return m_Items;
		}
	}

	public static class DradevoInAppManager
	{
		private static List<string> s_PromotionItems = new List<string>();

		public static void StartSetup(string userKey, Action<bool, DradevoException> callback)
		{
			callback(true, null);
		}

		public static void QueryInventory(List<string> skus, Action<List<string>, DradevoException> callback)
		{
			callback(new List<string>(), null);
		}

		public static void QueryInventory(List<string> skus, Action<DradevoInventory, DradevoException> callback)
		{
			callback(new DradevoInventory(), null);
		}

		public static void BuyItem(string sku, int myCardPoint, string itemName, Action<string, DradevoException> callback)
		{
			callback(null, new DradevoException(-1, "billing is not available"));
		}

		public static void GetPromotionItem(string userKey, Action<string, DradevoException> callback)
		{
			callback(null, new DradevoException(-1, "no promotion item"));
		}

		public static void RestoreItems(Action<List<string>, DradevoException> callback)
		{
			callback(new List<string>(), null);
		}

		public static void SetPromotionItems(List<string> items)
		{
			s_PromotionItems = new List<string>(items);
		}
	}
}
