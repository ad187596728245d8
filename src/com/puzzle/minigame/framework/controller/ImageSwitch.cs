using UnityEngine;
using UnityEngine.UI;

namespace com.puzzle.minigame.framework.controller
{
    /// <summary>
    /// Shows one of two sprites on an Image: offSprite for state false, onSprite for state true. The
    /// Image is the one on this object unless another is set.
    /// </summary>
    public class ImageSwitch : MonoBehaviour
    {
        public Image target;
        public Sprite offSprite;
        public Sprite onSprite;

        public void UpdateState(bool state)
        {
            if (null == target)
            {
                target = GetComponent<Image>();
            }
            if (null == target)
            {
                return;
            }
            // An empty sprite slot leaves the image as it is.
            Sprite sprite = state ? onSprite : offSprite;
            if (null != sprite)
            {
                target.sprite = sprite;
            }
        }
    }
}
