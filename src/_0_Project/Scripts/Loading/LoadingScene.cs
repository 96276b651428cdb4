/*
 * Loads MainScene in the background with activation held back and shows the percentage in
 * ProgressText. The scene switches in only after OnEnterClick allows activation, which also ends
 * the loop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{

  public Text ProgressText;

  AsyncOperation LoadOperation;
  float ProgressValue;
  // Use this for initialization
  void Start()
  {
    StartCoroutine("LoadSceneAsync");
  }

  public void OnEnterClick()
  {
    LoadOperation.allowSceneActivation = true;
  }

  public void OnNoticeClick()
  {
    Debug.Log("Open Notice");
  }

  IEnumerator LoadSceneAsync()
  {
    LoadOperation = SceneManager.LoadSceneAsync("MainScene");
    LoadOperation.allowSceneActivation = false;
    while (!LoadOperation.isDone)
    {
      // With activation held, progress stops at 0.9, so that value is shown as full. For example,
      // 0.45 shows "45 %", and once the value is full the text becomes a fixed message.
      ProgressValue = LoadOperation.progress < 0.9f ? LoadOperation.progress : 1f;
      ProgressText.text = ProgressValue * 100f + " %";
      if (ProgressValue >= 0.9)
      {
        ProgressText.text = "加载完成";
      }
      yield return null;
    }
  }
}
