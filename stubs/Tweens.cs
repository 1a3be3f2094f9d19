// Stand-ins for the iTween and DOTween plug-ins, written from the project's calls: tweens of scale
// and rotation that really move the transform over frames (scaled time, linear easing), with
// looping, ping-pong/yoyo, Stop and iTween's oncomplete message.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>One tween, a component on the object it moves, as in iTween.</summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear }
    public enum LoopType { none, loop, pingPong }

    bool isRotation, stopped, backwards;
    Vector3 from, to;
    float time, elapsed;
    LoopType loop;
    Hashtable args;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, false, s => (Vector3)args["scale"]);
    public static void ScaleBy(GameObject target, Hashtable args) => Launch(target, args, false, s => Vector3.Scale(s, (Vector3)args["amount"]));
    /// <summary>The amount is in whole turns.</summary>
    public static void RotateBy(GameObject target, Hashtable args) => Launch(target, args, true, r => r + (Vector3)args["amount"] * 360);

    /// <summary>Stops every tween on the object.</summary>
    public static void Stop(GameObject target)
    {
        foreach (var t in On(target)) t.Halt();
    }

    static void Launch(GameObject target, Hashtable args, bool isRotation, Func<Vector3, Vector3> end)
    {
        foreach (var t in On(target).Where(t => t.isRotation == isRotation)) t.Halt();
        var tween = target.AddComponent<iTween>();
        tween.isRotation = isRotation;
        tween.args = args;
        tween.from = isRotation ? target.transform.localRotation.eulerAngles : target.transform.localScale;
        tween.to = end(tween.from);
        tween.time = Convert.ToSingle(args["time"] ?? 1f);
        var loop = args["looptype"];
        tween.loop = loop is string name ? (LoopType)Enum.Parse(typeof(LoopType), name, true) : (LoopType)(loop ?? LoopType.none);
    }

    static iTween[] On(GameObject go) => go.GetComponentsInChildren<iTween>().Where(t => t.gameObject == go).ToArray();

    void Halt()
    {
        stopped = true;
        Destroy(this);
    }

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / time);
        var value = Vector3.Lerp(from, to, backwards ? 1 - t : t);
        if (isRotation) transform.localRotation = Quaternion.Euler(value.x, value.y, value.z);
        else transform.localScale = value;
        if (elapsed < time) return;
        elapsed = 0;
        if (loop == LoopType.pingPong) backwards = !backwards;
        if (loop != LoopType.none) return;
        Halt();
        if (args["oncomplete"] is string message)
            ((GameObject)args["oncompletetarget"] ?? gameObject).SendMessage(message, args["oncompleteparams"]);
    }
}

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }
    public enum Ease { Linear }

    /// <summary>A rotation tween; it plays from the moment it is made, as DOTween's do.</summary>
    public class Tween
    {
        internal Transform target;
        internal float from, to, duration, elapsed;
        int loops = 1, done;
        LoopType loopType;

        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        /// <summary>Easing is left linear.</summary>
        public Tween SetEase(Ease ease) => this;
        public Tween Play() => this;

        /// <summary>Says whether the tween goes on.</summary>
        internal bool Step(float dt)
        {
            if (target == null) return false;
            elapsed += dt;
            float t = Mathf.Clamp01(elapsed / duration);
            target.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(from, to, loopType == LoopType.Yoyo && done % 2 == 1 ? 1 - t : t));
            if (elapsed < duration) return true;
            elapsed = 0;
            done++;
            return loops < 0 || done < loops;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Turns the shortest way to the end angle about z.</summary>
        public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
        {
            float from = target.eulerAngles.z;
            var tween = new Tween { target = target, from = from, to = from + Mathf.DeltaAngle(from, endValue.z), duration = duration };
            TweenRunner.Add(tween);
            return tween;
        }
    }

    /// <summary>Steps every tween each frame, from a hidden object kept across scenes.</summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
        }

        void Update() => tweens.RemoveAll(t => !t.Step(Time.deltaTime));
    }
}
