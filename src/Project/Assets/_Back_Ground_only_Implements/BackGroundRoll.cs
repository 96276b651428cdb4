/*
 * Scrolls one background layer for a parallax effect. Each frame it moves left by the camera's x
 * movement times m_Ratio; for example, the camera moving +2 with a ratio of 0.5 moves the layer
 * -1. Once the layer is left of m_LeftBroder, it wraps to m_RightBroder plus a random amount up to
 * half the border span. The renderer's enabled state is applied only at that wrap, so SetActive
 * takes effect only the next time the layer wraps.
 */
using UnityEngine;

public class BackGroundRoll : MonoBehaviour
{
    [SerializeField]
    private float m_LeftBroder;

    [SerializeField]
    private float m_RightBroder;

    [SerializeField]
    private float m_Ratio;

    [SerializeField]
    private SpriteRenderer m_SpriteRenderer;

    float mRollLength;

    [SerializeField]
    private Transform m_CameraTransform;

    float mLastCameraX;
    bool mIsActive = true;
    // Use this for initialization
    void Start()
    {
        // The border span sets the random spread: the start x falls between the left border and
        // the right border plus up to half the span.
        mRollLength = m_RightBroder - m_LeftBroder;

        transform.localPosition
            = new Vector3(Random.Range(m_LeftBroder, m_RightBroder + Random.Range(0, mRollLength * 0.5f))
                , transform.localPosition.y, transform.localPosition.z);

        // Seeds the camera position so the first frame's movement is measured from here, not from
        // zero.
        mLastCameraX = m_CameraTransform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.localPosition.x < m_LeftBroder)
        {
            if(m_SpriteRenderer != null)
            {
                m_SpriteRenderer.enabled = mIsActive;
            }

            transform.localPosition
                = new Vector3(Random.Range(0, mRollLength * 0.5f) + m_RightBroder
                , transform.localPosition.y, transform.localPosition.z);
        }

        float dispX = (m_CameraTransform.position.x - mLastCameraX) * m_Ratio;

        transform.localPosition = new Vector3(transform.localPosition.x - dispX, transform.localPosition.y, transform.localPosition.z);

        mLastCameraX = m_CameraTransform.position.x;
    }

    public void SetActive(bool _isActive)
    {
        mIsActive = _isActive;
    }
}
