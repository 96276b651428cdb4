/*
 * Animates a Text label counting from its last value to a new one over 0.4 s, appending each
 * change to one persistent DOTween sequence.
 */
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
        // Auto-kill is off so the sequence object is not destroyed when it completes; SetNumber
        // relies on Start having created it.
        m_Sequence.SetAutoKill(false);
    }


    public void SetNumber(long number, string str = "")
    {
        if (number == lastValue)
            return;

        long from = lastValue;
        m_Sequence.Append(
            DOTween.To(value => 
            {
                // The tween drives value from 0 to 1; e.g. going from 100 to 200, value 0.5 shows
                // floor(150) = 150 plus the suffix.
                var intValue = (long)System.Math.Floor(from + (number - from) * (double)value);
                GetComponent<Text>().text = intValue + str;
            }, 
            0f, 
            1f, 
            0.4f)
        );

        // lastValue is set at once, so the next call tweens from this target even if this tween
        // has not finished.
        lastValue = number;
    }

    public void SetText(string str)
    {
        GetComponent<Text>().text = str;
    }
}
