// Stand-in for iTween: a small working replacement with only the calls the scripts make. Each call adds a
// tween component to its object; the player loop drives it over its time, after its delay.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInExpo, easeOutExpo }

    float time, delay, elapsed;
    EaseType easeType;
    System.Action begin;
    System.Action<float> step;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    static float Number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : fallback;
    }

    static iTween Launch(GameObject target, Hashtable args, System.Action<float> step, System.Action begin = null)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.time = Number(args, "time", 1f);
        tween.delay = Number(args, "delay", 0f);
        tween.easeType = args["easeType"] is EaseType easeType ? easeType : EaseType.linear;
        tween.step = step;
        tween.begin = begin;
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        begin?.Invoke();
        begin = null;
        float t = System.Math.Min(1f, (elapsed - delay) / time);
        step(easeType == EaseType.easeInExpo ? (t == 0 ? 0 : System.MathF.Pow(2, 10 * (t - 1)))
            : easeType == EaseType.easeOutExpo ? (t == 1 ? 1 : 1 - System.MathF.Pow(2, -10 * t)) : t);
        if (t >= 1)
        {
            Destroy(this);
        }
    }

    /// <summary>Random offsets within the amount, dying away over the time; ends back at the start.</summary>
    static void Shake(GameObject target, Vector3 amount, float time, System.Func<Vector3> get, System.Action<Vector3> set)
    {
        Vector3 start = default;
        Launch(target, Hash("time", time), t =>
        {
            float left = 1 - t;
            set(start + new Vector3(amount.x * Jitter() * left, amount.y * Jitter() * left, amount.z * Jitter() * left));
        }, () => start = get());
    }

    static float Jitter()
    {
        return Random.Range(-1000, 1001) / 1000f;
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Shake(target, amount, time, () => target.transform.position, v => target.transform.position = v);
    }

    public static void ShakeRotation(GameObject target, Vector3 amount, float time)
    {
        Shake(target, amount, time, () => target.transform.rotation.eulerAngles, v => target.transform.rotation = Quaternion.Euler(v));
    }

    public static void ColorTo(GameObject target, Color color, float time)
    {
        ColorTo(target, Hash("color", color, "time", time));
    }

    /// <summary>Tints the object's sprite from its colour when the delay ends to the given one.</summary>
    public static void ColorTo(GameObject target, Hashtable args)
    {
        SpriteRenderer renderer = target.GetComponent<SpriteRenderer>();
        Color from = default;
        Launch(target, args, t => renderer.color = Color.Lerp(from, (Color)args["color"], t), () => from = renderer.color);
    }

    /// <summary>Puts the object at the given y at once, then moves it back to where it was.</summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Transform transform = target.transform;
        Vector3 to = transform.position;
        Vector3 from = new Vector3(to.x, Number(args, "y", to.y), to.z);
        transform.position = from;
        Launch(target, args, t => transform.position = from + (to - from) * t);
    }

    /// <summary>Gives the object's sprite the given alpha at once, then fades it back to its own.</summary>
    public static void FadeFrom(GameObject target, Hashtable args)
    {
        SpriteRenderer renderer = target.GetComponent<SpriteRenderer>();
        Color to = renderer.color;
        Color from = new Color(to.r, to.g, to.b, Number(args, "alpha", to.a));
        renderer.color = from;
        Launch(target, args, t => renderer.color = Color.Lerp(from, to, t));
    }
}
