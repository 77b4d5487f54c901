// Small working replacement for the iTween tweening library: ValueTo sends "onupdate" to
// "onupdatetarget" each frame, after "delay" seconds, with a value eased (easeOutCubic) from
// "from" to "to" over "time" seconds.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
    float from, to, delay, time, elapsed;
    string onupdate;
    GameObject onupdatetarget;

    public static Hashtable Hash(params object[] args) {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args) {
        var tween = target.AddComponent<iTween>();
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
        tween.delay = Convert.ToSingle(args["delay"] ?? 0);
        tween.time = Convert.ToSingle(args["time"] ?? 1);
        tween.onupdate = (string)args["onupdate"];
        tween.onupdatetarget = (GameObject)args["onupdatetarget"] ?? target;
    }

    void Update() {
        elapsed += Time.deltaTime;
        if (elapsed < delay)
            return;
        float t = Mathf.Clamp((elapsed - delay) / time, 0f, 1f);
        float eased = 1f - (1f - t) * (1f - t) * (1f - t);
        onupdatetarget.SendMessage(onupdate, from + (to - from) * eased);
        if (t >= 1f)
            enabled = false;
    }
}
