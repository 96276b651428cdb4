/*
 * Shows the average frame rate over each span of at least one second, and keeps the label hidden
 * until the first span ends.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FrameRate : MonoBehaviour
{
  Text text;

  int frameCount;
  float timer;

  void Start()
  {
    text = GetComponent<Text>();
    frameCount = 0;
    timer = 0f;

    text.enabled = false;
  }

  void Update()
  {
    timer += Time.deltaTime;
    frameCount++;

    if (timer >= 1)
    {
      // For example, 61 frames in 1.02 seconds gives 59.8, shown as 60.
      int fps = (int)Mathf.Round(frameCount / timer);

      text.enabled = true;
      text.text = "FPS:" + fps;

      frameCount = 0;
      timer = 0f;
    }
  }
}
