// Stand-in for the in-app purchase plugin (Unity IAP behind AssemblyCSharp.PurchaserIAP): there is
// no store here, so every purchase answers unpaid and nothing is credited.
using UnityEngine;

namespace AssemblyCSharp
{
	public class PurchaserIAP : MonoBehaviour
	{
		public void BuyConsumable(string productId)
		{
			Debug.Log("PurchaserIAP: " + productId + " unpaid, no store");
		}
	}
}
