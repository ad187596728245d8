/*
 * Grants coins once for visiting a link. Clicking opens url; when the app next regains focus,
 * coinBonus is added with a coin effect, the objects in toggleVisibleGetBonus are hidden and the
 * claim is saved in PlayerPrefs under key.
 */
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class OpenUrlAndGetBonus : MonoBehaviour {

    [SerializeField]
    string key;

    public int coinBonus;

    public string url;

    private bool hasOpenUrl;

    private bool _hasGetBonus;

    public bool HasGetBonus
    {
        get
        {
            return _hasGetBonus;
        }
        private set
        {
            _hasGetBonus = value;
            // Setting the flag shows the objects while the bonus is unclaimed and hides them once
            // it is claimed.
            ToggleVisible(!HasGetBonus);
        }
    }

    [SerializeField]
    GameObject[] toggleVisibleGetBonus;

    [SerializeField]
    bool _onlyOpenOnce = true;

    private bool LoadHistory()
    {
        // With _onlyOpenOnce off, this reports the bonus as already claimed, so the focus handler
        // never grants coins and the objects stay hidden.
        if (!_onlyOpenOnce) return true;
        if (key == string.Empty)
        {
            Debug.LogError("[JumpHttpAndGetBonus] not set key");
            return false;
        }
        // Any non-empty stored value counts as claimed; a missing key returns an empty string.
        var keyValue = PlayerPrefs.GetString(key);
        if (string.Empty != keyValue)
        {
            return true;
        }
        return false;
    }

    private void SaveHistory()
    {
        if (key == string.Empty) return;
        PlayerPrefs.SetString(key, "Already Get");
        PlayerPrefs.Save();
    }

    void ToggleVisible(bool visible)
    {
        foreach (var item in toggleVisibleGetBonus)
        {
            item.gameObject.SetActive(visible);
        }
    }

    void Start()
    {
        HasGetBonus = LoadHistory();
        hasOpenUrl = false;
        gameObject.GetComponent<Button>().onClick.AddListener(OpenUrl);
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus && !HasGetBonus && hasOpenUrl)
        {
            HasGetBonus = true;
            AddBonus();
            SaveHistory();
        }
    }

    void OpenUrl()
    {
        // Repeat clicks are ignored only when _onlyOpenOnce is set.
        if (hasOpenUrl && _onlyOpenOnce) return;
        hasOpenUrl = true;
        Application.OpenURL(url);
    }

    void AddBonus()
    {
        var fromValue = Model<MyUserData>.Instance.Gold;
        // A zero or negative coinBonus skips AddGold, and the effect plays only when gold was
        // actually added.
        var isSeccess = coinBonus > 0 && Model<MyUserData>.Instance.AddGold(coinBonus,
                            new CoinGetArgs(coinBonus, FromType.Free, ViewType.SettingView), null);

        if (isSeccess)
        {
            gameObject.AddComponent<GoldAddEffect>().ShowEffect(fromValue,
                Model<MyUserData>.Instance.Gold);
        }
    }
}
