namespace Stones
{
    /// <summary>
    /// 荣誉技能 ids.
    /// </summary>
    public enum PlayerSkills
    {
        Four = 4,
        Five = 5
    }
}
