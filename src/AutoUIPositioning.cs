/*
 * Snaps its GameObject to a screen edge or center once, at Awake. It applies up to two adjustments
 * chosen in the inspector, in order, so a vertical and a horizontal one can be combined.
 */
using UnityEngine;

public class AutoUIPositioning : MonoBehaviour
{
    [SerializeField]
    private UIAdjustType adjustType = UIAdjustType.NONE;
    [SerializeField]
    private UIAdjustType adjustType2 = UIAdjustType.NONE;
	// Use this for initialization
	void Awake ()
	{
		ApplyAdjustment(adjustType);
		ApplyAdjustment(adjustType2);
	}
	
	/// <summary>
	/// NONE and any unhandled value fall to the default case and leave the object where it is. The
	/// method is public, so code can also apply an adjustment after Awake.
	/// </summary>
	public void ApplyAdjustment(UIAdjustType adjtype){
		switch(adjtype)
		{
		case UIAdjustType.TOP:
			ScreenUtils.AdjustToTopEdge (gameObject);
			break;
		case UIAdjustType.BOTTOM:
			ScreenUtils.AdjustToBottomEdge (gameObject);
			break;
		case UIAdjustType.LEFT:
			ScreenUtils.AdjustToLeftEdge (gameObject);
			break;
		case UIAdjustType.RIGHT:
			ScreenUtils.AdjustToRightEdge (gameObject);
			break;
		case UIAdjustType.CENTER:
			ScreenUtils.AdjustToCenter (gameObject);
			break;
		case UIAdjustType.CENTER_X:
			ScreenUtils.AdjustToHorizontalCenter (gameObject);
			break;
		case UIAdjustType.CENTER_Y:
			ScreenUtils.AdjustToVerticalCenter (gameObject);
			break;
		default:
			break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
