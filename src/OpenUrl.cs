/*
 * Makes this object's Text clickable: Awake takes the Text, and Start adds a Button to it whose
 * click opens the serialized Url in the platform's browser when Url is not null.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenUrl : MonoBehaviour {

    private Text linkText;
    [SerializeField]
    string Url;
    // Use this for initialization
    void Awake () {
        linkText = transform.GetComponent<Text>();
        }

    private void Start()
    {
        CreateLink(linkText, OpenUrls);
    }

    public void CreateLink(Text text, UnityEngine.Events.UnityAction onClickBtn)
    {
        Button button = text.gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClickBtn);
    }

    void OpenUrls()
    {
        if(Url!=null)
        Application.OpenURL(Url);
    }
}
