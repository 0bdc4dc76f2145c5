//地图格子的类型
public enum MapUnitKind
{
    //街道：角色行走、停留的格子；没被照亮时也叫阴影
    SpaceArea,
    /// <summary>
    /// Street and Shadow alias SpaceArea (0), so all three compare equal.
    /// </summary>
    Street = SpaceArea,
    Shadow = SpaceArea,

    Well,               //井
    EscapeRoute,        //出口
    LightHolder,        //路灯位置
    PoliceBoardHolder,  //警戒线位置
    Architecture        //建筑
}
