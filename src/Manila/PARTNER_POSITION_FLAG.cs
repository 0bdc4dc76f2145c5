namespace Manila
{
    /// <summary>
    /// Places a partner can stand, by the same numbers as RedCostButton.ID: the two navigators,
    /// the two pirates, the three ports, the three wrecks, the insurance, then the thirteen ship
    /// seats.
    /// </summary>
    public enum PARTNER_POSITION_FLAG
    {
        BEACH1 = RedCostButton.ID_NAVIGATOR_SMALL,
        BEACH2 = RedCostButton.ID_NAVIGATOR_BIG,
        ISLAND1 = RedCostButton.ID_PIRATE1,
        ISLAND2 = RedCostButton.ID_PIRATE2,
        OCEAN1 = RedCostButton.ID_SEA_PORT_A,
        OCEAN2 = RedCostButton.ID_SEA_PORT_B,
        OCEAN3 = RedCostButton.ID_SEA_PORT_C,
        SEA1 = RedCostButton.ID_WRECK_A,
        SEA2 = RedCostButton.ID_WRECK_B,
        SEA3 = RedCostButton.ID_WRECK_C,
        RIVER = RedCostButton.ID_INSURANCE,
        PORT = RedCostButton.ID_NUTMEG_1,
        WILD1,
        WILD2,
        WILD3,
        WILD4,
        WILD5,
        WILD6,
        WILD7,
        WILD8,
        WILD9,
        WILD10,
        WILD11,
        WILD12
    }
}
