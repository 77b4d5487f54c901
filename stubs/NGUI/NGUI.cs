// Stand-in for the NGUI widgets and tweens (not NGUI itself), with only the members that the HUD
// calls.
using UnityEngine;

public class UIWidget : MonoBehaviour {
    public float alpha = 1f;
}

public class UILabel : UIWidget {
    public string text = "";
}

public class UISprite : UIWidget {
    public string spriteName = "";
    public float fillAmount = 1f;
}

public class TweenScale : MonoBehaviour {
    public float factor;

    void Update() {
        factor += Time.deltaTime;
    }

    public void ResetToBeginning() {
        factor = 0;
    }
}

// Moves the object's localPosition from where it began to the target over the duration.
public class TweenPosition : MonoBehaviour {
    public Vector3 from, to;
    public float duration = 1f, factor;

    void Update() {
        factor = Mathf.Clamp(factor + Time.deltaTime / duration, 0f, 1f);
        transform.localPosition = new Vector3(from.x + (to.x - from.x) * factor, from.y + (to.y - from.y) * factor, from.z + (to.z - from.z) * factor);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
        var tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.factor = 0;
        tween.enabled = true;
        return tween;
    }
}
