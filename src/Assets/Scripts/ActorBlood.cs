/*
 * Shows a health-bar sprite above player-side actors. Init starts on the full-health sprite and
 * shows the group index label; for any other side it hides the bar. SetBloodImg then swaps sprites
 * by the current-to-max health ratio.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorBlood : MonoBehaviour {

    [SerializeField] TextMesh m_ActorGroupIndexLable;
    [SerializeField] SpriteRenderer m_BloodImg;
    [SerializeField] List<Sprite> m_BloodSprites = new List<Sprite>();

    Actor mActor;

    void Start() { }

    void Update() { }

    public void Init(Actor _actor) {
        mActor = _actor;
        m_BloodImg.sprite = m_BloodSprites[0];
        if (_actor.Side == Side.Player)
        {
            m_ActorGroupIndexLable.text = _actor.ActorGroup.GroupIndex.ToString();
            gameObject.SetActive(true);
        }
        else gameObject.SetActive(false);
    }

    /// <summary>
    /// Ratio bands: exactly 1 uses sprite 0, above 0.5 sprite 1, 0 or less hides the bar, and
    /// anything else uses sprite 2. For example, 30 of 100 gives 0.3, which is sprite 2.
    /// </summary>
    public void SetBloodImg(float _currentHp, float _hp) {
        float bloodHpRate = _currentHp / _hp;
        if (bloodHpRate == 1)
        {//绿色
            m_BloodImg.sprite = m_BloodSprites[0];
        }
        else if (bloodHpRate > 0.5f)
        {//黄色
            m_BloodImg.sprite = m_BloodSprites[1];
        }
        else if (bloodHpRate <= 0)
        {//消失
            gameObject.SetActive(false);
        }
        else
        {//红色
            m_BloodImg.sprite = m_BloodSprites[2];
        }
    }
}
