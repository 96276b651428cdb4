/*
 * Draws a loading bar in which a plane slides right toward a target set by SetProgress and reveals
 * each cloud as it passes. Update moves the plane by at most m_Length units per second and never
 * moves it left. After OnLoadingFinish hides the plane and clouds, Update fades the CanvasGroup
 * out and then deactivates the whole object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour
{
  [SerializeField]
  private Image m_Background;
  [SerializeField]
  private Transform m_Plane;
  [SerializeField]
  private Image[] m_Clouds = new Image[0];
  [SerializeField]
  private float m_Length = 1200;
  [SerializeField]
  private float m_StartX = 600;
  int currIndex;
  float targetX = -600;
  CanvasGroup canvasGroup;

  private void Start()
  {
    // A CanvasGroup is needed on this same object, because the fade in Update changes its alpha.
    canvasGroup = GetComponent<CanvasGroup>();
    targetX = m_StartX;
  }

  bool fadeOut;
  private void Update()
  {
    if (fadeOut)
    {
      canvasGroup.alpha -= Time.deltaTime;
      if (canvasGroup.alpha <= 0)
      {
        OnFadeComplete();
      }
    }
    else
    {
      if (targetX > m_Plane.position.x)
      {
        float dis = m_Length * Time.deltaTime;
        // The step is clamped so the plane stops exactly on targetX instead of overshooting it.
        if (m_Plane.position.x + dis > targetX)
        {
          dis = targetX - m_Plane.position.x;
        }
        m_Plane.position = new Vector3(m_Plane.position.x + dis, m_Plane.position.y, m_Plane.position.z);
      }
      if (currIndex < m_Clouds.Length)
      {
        // Clouds are checked in array order, at most one per frame, so a cloud is not revealed
        // until every earlier one has been.
        if (m_Plane.position.x >= m_Clouds[currIndex].transform.position.x + 48)
        {
          m_Clouds[currIndex].transform.DOScale(Vector3.one, 0.5f);
          m_Clouds[currIndex].color = new Color(1, 1, 1, 1);
          currIndex++;
        }
      }
    }
  }

  public void SetProgress(float progress)
  {
    // Progress is clamped to 0..1 and mapped onto StartX..StartX+Length; with 600 and 1200, a
    // progress of 0.25 gives a targetX of 900.
    if (progress <= 0)
    {
      targetX = m_StartX;
    }
    else if (progress >= 1)
    {
      targetX = m_StartX + m_Length;
    }
    else
    {
      targetX = m_StartX + m_Length * progress;
    }
  }

  public void OnLoadingFinish()
  {
    fadeOut = true;
    m_Plane.gameObject.SetActive(false);
    for (int i = 0; i < m_Clouds.Length; i++)
    {
      m_Clouds[i].gameObject.SetActive(false);
    }
  }

  public void OnFadeComplete()
  {
    gameObject.SetActive(false);
  }

}
