/*
 * Fills a "fill" child sprite by scaling its width to a ratio clamped to 0..1. The ratio can be
 * set directly or grown one count at a time toward a maximum.
 */
using UnityEngine;


public class RepairBar : MonoBehaviour
{
    private GMSprite _meter;
    private float _ratio;
    private float _count;
    private float _max = 5.0f;

    // Use this for initialization
    private void Awake()
    {
        //This is the sprite
        Transform spriteTransform = gameObject.transform.FindChild("fill");
        Assertion.AssertNotNull(spriteTransform, "fill sprite of Repair Bar");
        _meter = spriteTransform.gameObject.GetComponent<GMSprite>();
        Ratio = 0.0f;
    }

    public void SetMaxCount(float max)
    {
        _max = max;
    }

    public void IncrementRatio()
    {
        _count += 1.0f;
        // Example: with the default max of 5, three increments give 0.6. Counts past the max clamp
        // to 1, and SetMaxCount does not redraw the bar until the next change.
        Ratio = _count / _max;
    }

    public float Ratio
    {
        get { return _ratio; }
        set
        {
            _ratio = Mathf.Clamp(value, 0.0f, 1.0f);

            _meter.SetScale(_ratio, 1, 1);
        }
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
