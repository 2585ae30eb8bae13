using UnityEngine;

/// <summary>
/// 设置依赖接口
/// </summary>
public interface OpenEggInf
{
    /// <summary>
    /// 一次性抽卡方法
    /// </summary>
    void PlayOneShot();

    /// <summary>
    /// 抽取10次
    /// </summary>
    void PlaySuper();

    /// <summary>
    /// Returns a model for the given source and item, placed under the given container.
    /// </summary>
    GameObject GetShowModel(OpenEggFrom from, int itemId, Transform container);

    /// <summary>
    /// 显示商店
    /// </summary>
    void ShowShop();
}
