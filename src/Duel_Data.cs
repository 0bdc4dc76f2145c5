/// <summary>
/// Formats an int array for log text: null or empty gives "null", and {3,1,5} gives "[3,1,5]".
/// </summary>
public class Duel_Data
{
	public static string ArrayToString(int[] input)
	{
		bool flag = input == null || input.Length == 0;
		string result;
		if (flag)
		{
			result = "null";
		}
		else
		{
			string text = "[";
			for (int i = 0; i < input.Length; i++)
			{
				if (i == 0)
				{
					text += input[i];
				}
				else
				{
					text = text + "," + input[i];
				}
			}
			text += "]";
			result = text;
		}
		return result;
	}
}
