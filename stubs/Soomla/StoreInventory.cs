// Stand-in for Soomla's store (in-app billing): there is no billing here, so every purchase is refused
// as unpaid unless a test has paid for that item first with PayForTest. Balances are in memory, from 0.
namespace Soomla.Store
{
	public static class StoreInventory
	{
		static readonly Dictionary<string, int> balances = new Dictionary<string, int>();
		static readonly Dictionary<string, VirtualCurrency> currencies = new Dictionary<string, VirtualCurrency>();
		static readonly Dictionary<string, VirtualGood> goods = new Dictionary<string, VirtualGood>();
		static readonly List<string> payments = new List<string>();

		// A paid purchase gives the item: "beerN" N beers, "heartN" N hearts, anything else one of that good.
		public static void BuyItem(string itemId)
		{
			if (!payments.Remove(itemId))
				throw new InvalidOperationException("Purchase of " + itemId + " refused: unpaid");

			int amount;
			if (itemId.StartsWith("beer") && int.TryParse(itemId.Substring(4), out amount))
				AddCurrency("beer", amount);
			else if (itemId.StartsWith("heart") && int.TryParse(itemId.Substring(5), out amount))
				AddCurrency("heart", amount);
			else
				AddGood(itemId, 1);
		}

		public static int GetItemBalance(string itemId)
		{
			int balance;
			balances.TryGetValue(itemId, out balance);
			return balance;
		}

		// For tests only: pays for one purchase of the item.
		public static void PayForTest(string itemId)
		{
			payments.Add(itemId);
		}

		static void AddCurrency(string itemId, int amount)
		{
			VirtualCurrency currency;
			if (!currencies.TryGetValue(itemId, out currency))
				currencies[itemId] = currency = new VirtualCurrency(itemId);
			int balance = Add(itemId, amount);
			StoreEvents.OnCurrencyBalanceChanged(currency, balance, amount);
		}

		static void AddGood(string itemId, int amount)
		{
			VirtualGood good;
			if (!goods.TryGetValue(itemId, out good))
				goods[itemId] = good = new VirtualGood(itemId);
			int balance = Add(itemId, amount);
			StoreEvents.OnGoodBalanceChanged(good, balance, amount);
		}

		static int Add(string itemId, int amount)
		{
			int balance = GetItemBalance(itemId) + amount;
			balances[itemId] = balance;
			return balance;
		}
	}
}
