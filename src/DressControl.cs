using System;
using UnityEngine;

/// <summary>
/// A serializable data record for one clothing item: its unlock level, price, ad count and the
/// names used to save and load it.
/// </summary>
[Serializable]
public class DressControl
{
    /// <summary>
    /// 解锁对等级
    /// </summary>
    public int LockLevel;
    /// <summary>
    /// 打折价格
    /// </summary>
    public int Price;
    /// <summary>
    /// 观看广告次数
    /// </summary>
    public int WatchAdsTimes;

    /// <summary>
    /// 服饰的保存名字
    /// </summary>
    public string SaveName = string.Empty;
    /// <summary>
    /// 资源加载的路径
    /// </summary>
    public string PathName = string.Empty;
}
