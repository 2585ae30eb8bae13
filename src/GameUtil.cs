public class GameUtil
{
	/// <summary>
	/// 按概率取下标：返回累加和中包含roll的那一段的下标，如 30,50,20 时 29 为 0，85 为 2
	/// </summary>
	public static int GetIDByRateArray(int[] rates, int roll)
	{
		int sum = 0;
		for (int i = 0; i < rates.Length; i++)
		{
			sum += rates[i];
			if (roll < sum)
			{
				return i;
			}
		}
		// A roll past the sum of the rates falls to the last index.
		return rates.Length - 1;
	}
}
