//地图格子的类型
public enum MapUnitKind
{
    Street,             //街道
    Well,               //井
    EscapeRoute,        //出口
    LightHolder,        //路灯位置
    PoliceBoardHolder,  //警戒线位置
    Architecture,       //建筑
    SpaceArea,          //空地
    Shadow              //阴影
}
