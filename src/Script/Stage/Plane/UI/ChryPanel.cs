/*
 * Full-screen panel sized to the screen in Start, which also hides it; Show centres and activates
 * it.
 */
using UnityEngine;

public class ChryPanel : MonoBehaviour
{
    RectTransform rectTransform;
    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        Hide();
    }

    public void Show()
    {
        rectTransform.anchoredPosition = Vector2.zero;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Hide can run before Start has fetched the RectTransform.
        if (rectTransform)
        {
            rectTransform.anchoredPosition = new Vector2(Screen.width, 0);
        }

        gameObject.SetActive(false);
    }
}
