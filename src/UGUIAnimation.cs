using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame-by-frame sprite animation on a UI Image; it advances only while playing and calls OnFinish
/// once per run.
/// </summary>
public class UGUIAnimation : MonoBehaviour, IEffectBase
{
    public float speed;//帧率控制
    public Sprite[] Sprites;
    float timer = 0;//计时器
    Image image;//渲染器
    bool play_switch = false;//开关
    int total_frame;
    public System.Action OnFinish;      //结束时回调
    public bool play_loop;//循环控制
    bool only_one = true;

    public bool isFinish{ get; private set;}

    void Awake()
    {
        isFinish = false;
    }
    // Use this for initialization
    void Start()
    {
        image = GetComponent<Image>();
        total_frame = Sprites.Length;
        // Any animation may be started; only_one is cleared when a non-looping playback stops,
        // so a finished non-looping animation is started only once.
        only_one = true;
    }

    void Update()
    {
        Play_ImageAnimation();
    }
    public void Play(bool forward, System.Action onComplete = null)
    {
        Start_ImageAnimation();
        OnFinish = onComplete;
    }
    //图片动画播放
    void Play_ImageAnimation()
    {
        if (play_switch)
        {
            timer += Time.deltaTime;
            // The frame index is time times speed, wrapped by the sprite count; with speed 10,
            // after 0.35 s the index is 3.
            int current_frame = (int)(timer * speed) % Sprites.Length;
            if (current_frame < total_frame)
            {//切换当前帧
                image.sprite = Sprites[current_frame];
            }
            // Non-looping playback stops once the last frame has been shown; looping keeps going.
            play_switch &= ((current_frame != total_frame - 1) || play_loop);
            this.only_one = play_switch;
            if (!play_switch && !isFinish)
            {
                isFinish = true;
                if (null != OnFinish)
                    OnFinish();
            }
        }
    }
    //暂停图片动画
    public void Pause_ImageAnimation()
    {
        play_switch = false;
    }
    public void Stop_ImageAnimation()
    {
        play_switch = false;
    }
    //启动图片动画
    void Start_ImageAnimation()
    {
        // Play can restart playback only while only_one is true, so a finished non-looping
        // animation stays stopped.
        play_switch |= only_one;
        if (play_switch)
            isFinish = false;
    }
}
