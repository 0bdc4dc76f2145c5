/// <summary>
/// One upgrade of an upgrade card: a spice of fromSpiceType becomes toSpiceType, upgradeTimes
/// levels up.
/// </summary>
[System.Serializable]
public class Spice_UpgradeSpice
{
    public int fromSpiceType;
    public int toSpiceType;
    public int upgradeTimes;

    public Spice_UpgradeSpice()
    {
    }

    public Spice_UpgradeSpice(int fromSpiceType, int toSpiceType, int upgradeTimes)
    {
        this.fromSpiceType = fromSpiceType;
        this.toSpiceType = toSpiceType;
        this.upgradeTimes = upgradeTimes;
    }
}
