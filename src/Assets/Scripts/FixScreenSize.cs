using UnityEngine;

public class FixScreenSize : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Screen size is read once, so later resolution changes are not followed.
        GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
    }
}
