/*
 * Shows a message at full opacity, then hides it by alpha after 2 seconds; Initialize must run
 * before Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadFailedNotice : MonoBehaviour
{
    [SerializeField]
    Text m_Msg;

    CanvasGroup canvasGroup;

    float counter = 2;


    public void Initialize()
    {
        canvasGroup = GetComponent<CanvasGroup>();

        enabled = false;
    }

    /// <summary>
    /// Update runs only while Show has left the component enabled.
    /// </summary>
    private void Update()
    {
        counter -= Time.deltaTime;

        if(counter <= 0)
        {
            Hide();
        }
    }

    public void Show(string msg = "Failed To Load Video")
    {
        enabled = true;
        canvasGroup.alpha = 1;
        counter = 2;
        m_Msg.text = msg;
    }

    public void Hide()
    {
        enabled = false;
        canvasGroup.alpha = 0;
    }
}
