using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AfterBattle : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start () {
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

        AudioManager.Instance.StopAllSound();

        // Waits one frame after freeing memory and stopping audio before MainScene.
        yield return 0;
        SceneManager.LoadScene("MainScene");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
