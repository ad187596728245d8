/*
 * Lazy singleton that shows a knife-light prefab under the mouse while the player holds the button
 * during play, and hides it on release. The instance getter builds a "KnifeLight" object when none
 * exists; Awake and OnDestroy keep the static field in step with the live component. UpdateKnife
 * must run before Update does anything, because Update returns early until _pointer exists.
 */
using UnityEngine;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.model;
using com.puzzle.minigame.views;

public class KnifeEffectController : MonoBehaviour
{
    private static KnifeEffectController _instance;
    public static KnifeEffectController instance
    {
        get
        {
            if (null == _instance)
            {
                GameObject _go = new GameObject("KnifeLight");
                _instance = _go.AddComponent<KnifeEffectController>();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    
    private GameObject _pointer;
    private Vector2D _pos;

    private TrailRenderer _currentTrail;

    private bool startKnife = false;

    private float sortLayerZ = -5;

    void Awake () 
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Uses the user's selected knife light if set, else the default KnifeLight item. It
    /// instantiates the prefab as a child, replaces any earlier pointer, and always ends with the
    /// pointer hidden until a press.
    /// </summary>
    public void UpdateKnife()
    {
        GameObject prefab;
        if (null != Model<MyUserData>.Instance.KnifeLight)
        {
            prefab = GameItem.KnifeLightData.LoadPrefab(Model<MyUserData>.Instance.KnifeLight) ;
        }
        else
        {
            prefab = GameItem.BasicGameItemsData.GetDefault<GameItem.KnifeLightData>(GameItem.GameItemClassType.KnifeLight).LoadPrefab();
        }
        if(prefab != null)
        {
            prefab = Instantiate(prefab, transform);
            // The comparison with this.gameObject keeps the controller's own object from being
            // destroyed along with an old pointer.
            if(_pointer != null && _pointer != this.gameObject)
            {
                DestroyImmediate(_pointer);
            }
            _pointer = prefab;

            _pointer.transform.localPosition = new Vector3(0, 0, sortLayerZ);
            _pointer.transform.localScale = Vector2.one;
            // Expects the prefab's first child to carry the TrailRenderer that OnKnifeEffectEnd
            // clears.
            _currentTrail = _pointer.transform.GetChild(0).GetComponent<TrailRenderer>();
            
            ParticleSystem ps = _pointer.GetComponent<ParticleSystem>();
            if (null != ps)
                ps.scalingMode = ParticleSystemScalingMode.Shape;
        }

        _pointer.SetActive(false);
    }

    void Update () {

        if (null == _pointer)
            return;

        if (PlayState.Playing == Model<CuttingGameData>.Instance.PlayState)
        {
            if ((Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)))
            {
                
                if (null != Slicer2DController.instance && Slicer2DController.instance.enabled //有切割器并可用
                     && BaseView<CuttingGame>.instance.isOpenView)    //UI开启状态
                {
                    startKnife = true;
                    // The mouse position is turned into world space, and z is fixed at sortLayerZ
                    // (-5) so the effect keeps the same depth.
                    _pos = new Vector2D(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                    _pointer.transform.position = new Vector3((float)_pos.x, (float)_pos.y, sortLayerZ);
                    _pointer.SetActive(true);
                }
            }
            else
            {
                _pointer.SetActive(false);
                OnKnifeEffectEnd();
            }
        }
        
    }

    /// <summary>
    /// startKnife makes the trail clear happen once per stroke rather than on every frame without a
    /// press. The old streak therefore does not carry over into the next stroke.
    /// </summary>
    private void OnKnifeEffectEnd()
    {
        if (!startKnife)
            return;

        startKnife = false;
        _currentTrail.Clear();
    }
}
