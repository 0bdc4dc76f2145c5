/// <summary>
/// A card drawn by the library: kept (iskeep 1) or set aside (0).
/// </summary>
public class LibraryCard
{
    public int cardcode;
    public int iskeep;
}
