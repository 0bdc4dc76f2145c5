using UnityEngine;

/// <summary>
/// A spice token drawn over a player's spice heap during an animation. It knows the spice type
/// and heap place it comes from and the ones it goes to; a from-index of -1 marks a new token.
/// </summary>
public class Spice_AnimSpiceObject : MonoBehaviour
{
    private int fromSpiceType = -1;
    private int toSpiceType = -1;
    private int fromIndex = -1;
    private int toIndex = -1;

    public void Init(int spiceType, int toIndex, int fromIndex)
    {
        this.fromSpiceType = spiceType;
        this.toSpiceType = spiceType;
        this.toIndex = toIndex;
        this.fromIndex = fromIndex;
    }

    public int GetFromSpiceType()
    {
        return fromSpiceType;
    }

    public void SetFromSpiceType(int fromSpiceType)
    {
        this.fromSpiceType = fromSpiceType;
    }

    public int GetToSpiceType()
    {
        return toSpiceType;
    }

    public void SetToSpiceType(int toSpiceType)
    {
        this.toSpiceType = toSpiceType;
    }

    public int GetFromIndex()
    {
        return fromIndex;
    }

    public void SetFromIndex(int fromIndex)
    {
        this.fromIndex = fromIndex;
    }

    public int GetToIndex()
    {
        return toIndex;
    }

    public void SetToIndex(int toIndex)
    {
        this.toIndex = toIndex;
    }
}
