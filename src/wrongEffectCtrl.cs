/*
 * Shrinks this object over maxTimer seconds and then destroys it, pausing whenever ShapeDiffCtrl's
 * stopTimer is set.
 */
using UnityEngine;

public class wrongEffectCtrl : MonoBehaviour
{
    private float timer;
    public float maxTimer;
    private Vector2 initialScale;
    private float suddenChangeTimePercentage;
    private float scaleChangePercentageInitial;
    // Start is called before the first frame update
    void Start()
    {
        timer = 0;
        initialScale = transform.localScale;
        suddenChangeTimePercentage = 0.9f;
        scaleChangePercentageInitial = 0.30f;
    }

    // Update is called once per frame
    void Update()
    {
        if (!Camera.main.GetComponent<ShapeDiffCtrl>().stopTimer)
        {
            timer += Time.deltaTime;
            if (timer > maxTimer)
            {
                Destroy(gameObject);
            }
            Vector2 scaleChange;
            // The first 90% of the time removes 30% of the scale linearly, and the last 10%
            // removes the remaining 70%. With maxTimer 1, at 0.45 s the object is at 85% of its
            // scale; at 0.95 s, 0.3 + 0.05·0.7/0.1 = 0.65 has been removed, leaving 35%.
            if (timer < maxTimer * suddenChangeTimePercentage)
            {
                scaleChange = initialScale * timer * scaleChangePercentageInitial / (maxTimer * suddenChangeTimePercentage);
            }
            else
            {
                scaleChange = initialScale * scaleChangePercentageInitial + initialScale * (timer - maxTimer * suddenChangeTimePercentage) * (1.00f - scaleChangePercentageInitial) / (maxTimer * (1.00f - suddenChangeTimePercentage));
            }
            transform.localScale = initialScale - scaleChange;
            
        }
    }
}
