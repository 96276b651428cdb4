using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TweenNumber : MonoBehaviour
{
    Sequence m_Sequence;

    private long lastValue;

    void Start()
    {
        m_Sequence = DOTween.Sequence();
        m_Sequence.SetAutoKill(false);
    }


    public void SetNumber(long number, string str = "")
    {
        if (number == lastValue)
            return;

        m_Sequence.Append(
            DOTween.To(value => 
            {
                var intValue = Mathf.Floor(value);
                GetComponent<Text>().text = intValue + str;
            }, 
            lastValue, 
            number, 
            0.4f)
        );

        lastValue = number;
    }

    public void SetText(string str)
    {
        GetComponent<Text>().text = str;
    }
}
