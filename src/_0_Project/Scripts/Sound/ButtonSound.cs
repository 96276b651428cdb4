/*
 * Plays UIManager.ButtonSounds[SoundIndex] whenever the Button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour
{
  public int SoundIndex;

  void Start()
  {
    GetComponent<Button>().onClick.AddListener(() =>
    {
      AudioManager.Instance.PlaySound(UIManager.ButtonSounds[SoundIndex]);
    });
  }
}
