/*
 * Holds the icon image and the up and down sprites for a slide button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideUpDownButton : MonoBehaviour
{
	public Image iconImage;
	public Sprite slideUpSprite;
	public Sprite slideDownSprite;
}
