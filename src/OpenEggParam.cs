/*
 * Holds the item, fragment and fragment count that an egg-opening page is shown for, along with
 * the opening reason and two caller callbacks; the constructor sets the first five values and
 * leaves both callbacks null.
 */
using UnityEngine;

/// <summary>
/// 用于封装开启彩蛋的参数
/// </summary>
public class OpenEggParam
{
    public int itemId;

    /// <summary>
    /// 当不为-1时，才调用另外一个panel
    /// </summary>
    public int fragmentId;

    public int fragmentNums;

    /// <summary>
    /// 该页面是仅第一次进入弹出
    /// </summary>
    public bool isOnlyOnce = false;

    /// <summary>
    /// 打开该页面的原因
    /// </summary>
    public OpenEggReason reason;

    /// <summary>
    /// 用于检查该物体能否继续
    /// </summary>
    public CallBack_I_Void canContinue;

    public CallBack_Void_B OnResult;

    public OpenEggParam(int itemId,int fragmentId,int fragmentNums,bool isOnlyOnce,OpenEggReason reason)
    {
        this.itemId = itemId;
        this.fragmentId = fragmentId;
        this.fragmentNums = fragmentNums;
        this.isOnlyOnce = isOnlyOnce;
        this.reason = reason;
    }

    /// <summary>
    /// These enums are nested, so outside code names them OpenEggParam.OpenEggReason and
    /// OpenEggParam.OpenEggStatus.
    /// </summary>
    public enum OpenEggReason
    {
        NONE,

        解锁物品,
        升级物品
    }

    public enum OpenEggStatus
    {
        缺少碎片,
        碎片已满,
        非兑换模式
    }
}
