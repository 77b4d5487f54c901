using UnityEngine;
using System.Collections;

public class SubMenusManager : SingeltonBase<SubMenusManager> {
    public GameObject hud;

    /// <summary>
    /// Stores the reference as given, null included.
    /// </summary>
    public void SetHud(GameObject hudObject) {
        hud = hudObject;
    }
}
