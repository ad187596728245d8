using UnityEngine;

public class CatAnimator : MonoBehaviour
{
    public Sprite[] Sprites;

    public float m_totalTime = 1.0f;
    private SpriteRenderer _spriteRenderer;
    private bool m_isPlay;
    private int m_intervalTime;
    private float m_buffer;

    void Start ()
    {
        this._spriteRenderer = GetComponent<SpriteRenderer>();
        m_isPlay = false;
        // The frame interval is measured from the first frame's deltaTime, for example 1s / (0.02s
        // × 5 sprites) = 10 frames per sprite; an interval below one frame is one frame.
        m_intervalTime = Mathf.Max(1, (int)(m_totalTime / (Time.deltaTime * Sprites.Length)));
    }
        
    void Update ()
    {
        if (!m_isPlay)
        {
            return;
        }
            
        // Counts frames, not seconds, so playback speed follows the frame rate.
        m_buffer++;
        if (m_buffer % m_intervalTime == 0)
        {
            this._spriteRenderer.sprite = Sprites[(int) (m_buffer / m_intervalTime % Sprites.Length)];
        }
    }

    public void PlayAnimation()
    {
        m_isPlay = true;
        m_buffer = 0;
    }
}
