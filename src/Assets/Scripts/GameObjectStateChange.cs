using UnityEngine;

/// <summary>
/// 对象状态改变回调
/// </summary>
public delegate void GameObjectStateChange(GameObject targetObj, bool flag);
