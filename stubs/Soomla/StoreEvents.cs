// Stand-in for Soomla's store (in-app billing): the balance-changed events, as Soomla's static
// delegates (item, balance, amountAdded), raised by StoreInventory.
namespace Soomla.Store
{
	public static class StoreEvents
	{
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate {};
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged = delegate {};
	}
}
