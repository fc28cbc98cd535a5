using UnityEngine;

// 위젯이 원하는 너비(픽셀)로 보이도록 transform 크기를 조절한다
public class UIScaler : MonoBehaviour
{
    // 원본 너비 (0 이면 이 오브젝트, 없으면 첫 자식 UIWidget 의 width 를 쓴다)
    public float baseWidth = 0f;

    public void SetWidth(float _width)
    {
        float width = baseWidth;
        if (width <= 0f)
        {
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
            if (widgets.Length > 0)
            {
                width = widgets[0].width;
            }
        }

        if (width <= 0f)
        {
            return;
        }

        float scale = _width / width;
        transform.localScale = new Vector3(scale, scale, 1f);
    }
}
