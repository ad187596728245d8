/*
 * Sizes an orthographic camera to frame a map sprite and turns drags on a minimap image into
 * camera moves. Update refits the camera to the map every frame. OnDrag converts the pointer
 * position into a fraction of the minimap rect, reads that fraction as a viewport point of this
 * camera, and hands the resulting world point to MoveCamera.SetCameraPos.
 */
using UnityEngine;
using UnityEngine.UI;
public class CameraMapTrace : MonoBehaviour
{
    public SpriteRenderer Map;
    public GameObject MiniMap;

    private Camera _camera;
    void Start()
    {
        _camera = GetComponent<Camera>();
        if (null == _camera)
        {
            // Disabling stops Update, which would otherwise use the missing camera.
            enabled = false;
        }
    }

    void UpdateSize()
    {
        var map = Map;
        if(null == map)
        {
            return;
        }
        var maxMapSize = Mathf.Max(map.size.x, map.size.y);
        // orthographicSize is half the visible height, so a 20x12 map gives 10 and the larger side
        // fits vertically.
        _camera.orthographicSize = maxMapSize / 2f;
    }
    // Update is called once per frame
    void Update()
    {
        UpdateSize();
    }
    Vector2 CheckClickPos(GameObject select, Vector2 checkPos)
    {
        // (-1,-1) is returned when the minimap is missing, inactive or has no RawImage.
        Vector2 pos = -Vector2.one;
        if (null != select)
        {
            RawImage raw = select.GetComponent<RawImage>();

            RectTransform rectTransform = select.GetComponent<RectTransform>();

            if (select.activeSelf && null != raw)
            {
                Vector2 screenPoint = Camera.main.WorldToScreenPoint(raw.transform.position);
                // Reads the transform position as the rect's centre and sizeDelta as its pixel
                // size, giving the lower-left corner in screen space.
                Vector2 leftPos = screenPoint - rectTransform.sizeDelta / 2.0f;
                Vector2 relevantPos = checkPos - leftPos;
                // Example: a 200x100 rect with its corner at (50,50) and a click at (150,75) gives
                // (0.5,0.25).
                pos.x = relevantPos.x / rectTransform.sizeDelta.x;
                pos.y = relevantPos.y / rectTransform.sizeDelta.y;
            }
        }
        return pos;
    }
    public void OnDrag(UnityEngine.EventSystems.BaseEventData data)
    {
        var eventData = data as UnityEngine.EventSystems.PointerEventData;
        if (null == eventData)
        {
            return;
        }
        Vector3 viewportPos = CheckClickPos(MiniMap, eventData.position);
        // z is 0 because the Vector2 result widens to Vector3.
        Vector3 worldPosition = _camera.ViewportToWorldPoint(viewportPos);
        MoveCamera.SetCameraPos(worldPosition);
    }
}
