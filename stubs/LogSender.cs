// Stand-in for the game's analytics client (AldeniaManager, LogSender), which can't be had here: nothing is
// sent; each record is written to the log.
using System.Collections.Generic;
using UnityEngine;

public enum PayReason
{
	OpenEgg
}

public enum SummaryID
{
	OpenEgg = 100
}

public enum PayPos
{
	Shop
}

public class AldeniaManager
{
	public static AldeniaManager instance = new AldeniaManager();

	public LogSender logSender = new LogSender();
}

public class LogSender
{
	public static void SaveIntentPayInfo(PayReason reason, int summaryId, int payReasonId, int from, PayPos pos, string extra)
	{
		Debug.Log("LogSender.SaveIntentPayInfo: " + reason + ", " + summaryId + ", " + payReasonId + ", " + from + ", " + pos + ", " + extra);
	}

	public void SendCollectInfo(List<Item> items, int code)
	{
		Debug.Log("LogSender.SendCollectInfo: " + string.Join(" ", items.ConvertAll(item => item.itemId + "x" + item.Count)) + ", " + code);
	}

	public void SendCollectInfo(Item item, int code)
	{
		SendCollectInfo(new List<Item> { item }, code);
	}
}
