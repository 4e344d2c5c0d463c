using UnityEngine;

public class BackgroundMove : MonoBehaviour
{
    void Start()
    {
        position = transform.position;
        width = transform.GetComponent<RectTransform>().rect.width;
        height = transform.GetComponent<RectTransform>().rect.height;
    }

    float width;
    float height;
    Vector2 position;

    public int row;
    public int col;

    void Update()
    {
        // Drifts right and down by one thousandth of its size each frame, so speed depends on
        // frame rate.
        transform.Translate(new Vector2(width / 1000f, -height / 1000f));

        // Once past 1.5 sizes on an axis it jumps back across the grid on that axis alone: row
        // widths left, or col heights up, to loop the tiling.
        if (transform.position.x > (width * 1.5f))
        {
            transform.position = new Vector2(transform.position.x - row * width, transform.position.y);
        }
        if (transform.position.y < -(height * 1.5f))
        {
            transform.position = new Vector2(transform.position.x, transform.position.y + col * height);
        }
    }
}
