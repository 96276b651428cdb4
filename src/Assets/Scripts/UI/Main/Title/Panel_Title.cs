/*
 * Makes the title screen's two arrows bob forever: the left arrow moves 10 units right and back,
 * and the right arrow moves 10 units left and back, each leg taking 0.5 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Title : FadeUI {

    public GameObject m_ArrowLeft;
    public GameObject m_ArrowRight;

    private float arrowOffset = 10f;

    // Use this for initialization
    void Start () {
        m_ArrowLeft.transform.DOMoveX(m_ArrowLeft.transform.position.x + arrowOffset, 0.5f).SetLoops(-1, LoopType.Yoyo);
        m_ArrowRight.transform.DOMoveX(m_ArrowRight.transform.position.x - arrowOffset, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
