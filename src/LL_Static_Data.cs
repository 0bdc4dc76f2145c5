//情书的静态数据
public static class LL_Static_Data
{
    //卡牌预制体的名字，与 LLGame.cardsList 中的预制体同名
    public static string GetCardPrefabName(int cardCode)
    {
        return ((eLLCardType)cardCode).ToString();
    }
}
