// Stand-in for Soomla's store (in-app billing): a virtual currency, such as "beer" or "heart".
namespace Soomla.Store
{
	public class VirtualCurrency
	{
		/// <summary>
		/// The id is dropped here, unlike Soomla, whose currency keeps it as ItemId.
		/// </summary>
		public VirtualCurrency(string itemId)
		{
		}
	}
}
