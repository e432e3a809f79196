// Stand-in for Soomla's store (in-app billing): a virtual good, such as "super_caneca" or "gold_shield".
namespace Soomla.Store
{
	public class VirtualGood
	{
		public string ItemId;

		public VirtualGood(string itemId)
		{
			ItemId = itemId;
		}
	}
}
