/// <summary>
/// Message envelope: a code and its body string, with two flags.
/// </summary>
public class AlvaraBaseMessageBean
{
    public bool fromserver;

    public bool datarecord;

    public int code;

    public string body;
}
