/*
 * Scales this rect every frame by screen height over width: at 1920 by 1080 the factor is 0.5625,
 * so w 200 gives width 112.5. The screen size is re-read only when the ratio changes.
 */
using UnityEngine;

public class SizeObject : MonoBehaviour
{
    float ratio, saveRatio, width, height;
    [SerializeField] float w, h;
    RectTransform rt;
    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

    void Update()
    {
        ratio = (float)Screen.width / Screen.height;
        if (saveRatio != ratio)
        {
            width = Screen.width;
            height = Screen.height;
            saveRatio = ratio;
        }
        Size();
    }
    void Size()
    {
        rt.sizeDelta = new Vector2(height / width * w, height / width * h);
    }
}
