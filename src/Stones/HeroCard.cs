namespace Stones
{
    /// <summary>
    /// 城池卡 whose demand may be met with other colours.
    /// </summary>
    public enum HeroCard
    {
        CitySmiter1,//铁匠师
        CitySmiter2,//铁匠师
        K12
    }
}
