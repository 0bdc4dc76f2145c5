/// <summary>
/// Holds one card's ID, type, bidType and name as plain public fields.
/// </summary>
public class Art_Card_Data {
	public int ID;
	public int type;
	public int bidType;
	public string name;
}
