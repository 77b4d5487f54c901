using UnityEngine;
using System.Collections;

/// <summary>
/// A scene singleton through SingeltonBase holding only the isLevelStart flag.
/// </summary>
public class AdsManager : SingeltonBase<AdsManager> {
    public bool isLevelStart;
}
