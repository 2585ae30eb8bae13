// Stand-in for the billing SDK's PaymentManager, which can't be had here: nothing is charged. It logs each
// purchase asked for and answers unpaid; only a test's own call sets answerPaid. A paid answer delivers the
// diamonds or coins bought, as the store would; an egg bought for money is delivered by the caller's callback.
using UnityEngine;

public class PaymentManager
{
	public static PaymentManager instance = new PaymentManager();

	public bool answerPaid = false;

	public void StartBuyItem(int payId, int itemId, int count, CallBack_Void_BII callback)
	{
		Debug.Log("PaymentManager.StartBuyItem(" + payId + ", " + itemId + ", " + count + "): " + (answerPaid ? "paid" : "unpaid"));
		if (answerPaid && (itemId == (int)ItemID.Diamond || itemId == (int)ItemID.Coin))
		{
			ItemManager.instance.AddItem(itemId, count);
		}
		callback(answerPaid, itemId, count);
	}
}
