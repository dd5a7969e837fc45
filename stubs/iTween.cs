// Stand-in for iTween, the tweening library the scripts call: a small replacement written from its
// callers. Each tween is a component on the tweened object that runs on the engine's frames; a new
// tween of the same kind replaces the running one. Hash keys are read whatever their case.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad }

    string kind, tweenName, onupdate, oncomplete;
    GameObject completeTarget;
    EaseType ease;
    float time, elapsed, from, to;
    Vector3 start, end;
    Color color;
    Renderer[] renderers;
    Color[] startColors;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    static iTween Add(GameObject target, string kind, Hashtable args)
    {
        foreach (var old in target.GetComponents<iTween>().Where(t => t.kind == kind)) old.Kill();
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.tweenName = args["name"] as string;
        tween.onupdate = args["onupdate"] as string;
        tween.oncomplete = args["oncomplete"] as string;
        tween.completeTarget = args["oncompletetarget"] as GameObject ?? target;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.ease = args["easetype"] is EaseType e ? e : EaseType.easeOutQuad;
        return tween;
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        var tween = Add(target, "color", args);
        tween.renderers = target.GetComponentsInChildren<Renderer>();
        tween.startColors = tween.renderers.Select(r => r.material.color).ToArray();
        tween.color = (Color)args["color"];
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = Add(target, "move", args);
        tween.start = target.transform.position;
        tween.end = (Vector3)args["position"];
        if (args.ContainsKey("speed")) tween.time = Vector3.Distance(tween.start, tween.end) / Convert.ToSingle(args["speed"]);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        var tween = Add(target, "value", args);
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        var tween = Add(target, "punch", Hash("time", time));
        tween.start = target.transform.localScale;
        tween.end = amount;
    }

    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) t.Kill();
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (var t in target.GetComponents<iTween>().Where(t => t.tweenName == name)) t.Kill();
    }

    void Kill()
    {
        kind = null;
        enabled = false;
        Destroy(this);
    }

    float Ease(float p)
    {
        switch (ease)
        {
            case EaseType.easeInQuad: return p * p;
            case EaseType.easeOutQuad: return p * (2 - p);
            case EaseType.easeInOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
            default: return p;
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float p = time <= 0 ? 1f : Math.Min(1f, elapsed / time), e = Ease(p);
        switch (kind)
        {
            case "color":
                for (int i = 0; i < renderers.Length; i++)
                    if (renderers[i]) renderers[i].material.color = Color.Lerp(startColors[i], color, e);
                break;
            case "move":
                transform.position = Vector3.Lerp(start, end, e);
                break;
            case "value":
                if (onupdate != null) SendMessage(onupdate, from + (to - from) * e);
                break;
            case "punch":
                transform.localScale = start + end * ((float)Math.Sin(p * Math.PI * 6) * (1 - p));
                break;
        }
        if (p < 1f || kind == null) return;
        Kill();
        if (oncomplete != null && completeTarget) completeTarget.SendMessage(oncomplete);
    }
}
