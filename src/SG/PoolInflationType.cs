/*
 * Declares, in the SG namespace, the ways an object pool can grow; only doubling is defined.
 */
namespace SG
{
    //对象池扩容方式
    public enum PoolInflationType
    {
        DOUBLE,     //扩容为原来的两倍
    }
}
