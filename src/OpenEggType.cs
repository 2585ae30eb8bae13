using UnityEngine;

/// <summary>
/// 开启彩蛋的来源
/// </summary>
public enum OpenEggFrom
{
    NONE,
    装备,
    炮台,
}

/// <summary>
/// 获得蛋的类型，分为高级蛋和中级蛋
/// </summary>
public enum EggType
{
    Normal,
    Advanced
}

/// <summary>
/// 获得的物体类型
/// </summary>
public enum EggRewardType
{
    Pet,
    Egg,
    Item,
}
