using UnityEngine;
using System.Collections.Generic;

public class BackGroundManager : MonoBehaviour
{
    [SerializeField]
    private List<BackGroundRoll> m_FrontList = new List<BackGroundRoll>();


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only sets a flag on each roll. A sprite's visibility changes when that roll next wraps.
    /// </summary>
    public void SetFrontsActive(bool _isActive)
    {
        for (int i = 0; i < m_FrontList.Count; i++)
        {
            m_FrontList[i].SetActive(_isActive);
        }
    }
}
