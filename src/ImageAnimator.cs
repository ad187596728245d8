/*
 * Cycles a UI Image through Sprites at speed frames per second, wrapping back to the first sprite
 * after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAnimator : MonoBehaviour
{
    public Sprite[] Sprites;
    public float speed;

    private Image image;

    private void Start()
    {
        image = GetComponent<Image>();
    }

    void Update()
    {
        int index = (int) (Time.time * speed) % Sprites.Length;
        image.sprite = Sprites[index];
    }
}
