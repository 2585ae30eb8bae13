/// <summary>
/// 回调委托：CallBack_返回值_参数
/// </summary>
public delegate void CallBack_Void();

public delegate int CallBack_I_Void();

public delegate void CallBack_Void_B(bool flag);

/// <summary>
/// 支付结果
/// </summary>
public delegate void CallBack_Void_BII(bool flag, int param1, int param2);

/// <summary>
/// 配置文件更新，参数为配置名
/// </summary>
public delegate void CallBack_Void_S(string name);

/// <summary>
/// 事件监听
/// </summary>
public delegate void CallBack_Void_OE(object sender, GameEvent evt);
