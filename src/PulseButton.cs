/*
 * Adds a pulsing overlay to a button's Image until the first click. Start copies the Image's
 * sprite, type and colour onto a new child stretched to fill the parent, using MenuManager's
 * PulseMaterial. Update then cycles the child's alpha, and Click removes the overlay and this
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

public class PulseButton : MonoBehaviour
{
    private Image image;
    private Color c;
    private float time;
    // Use this for initialization
    void Start()
    {
        // Start reads i.sprite without a null check, so this GameObject needs an Image component.
        Image i = GetComponent<Image>();

        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(Click);
        }


        GameObject g = new GameObject();
        g.name = "button pulse";

        g.transform.SetParent(this.transform, false);

        image = g.AddComponent<Image>();
        image.sprite = i.sprite;
        image.type = i.type;
        // Stretch to parent size
        RectTransform trans = image.GetComponent<RectTransform>();
        trans.anchorMin = Vector2.zero;
        trans.anchorMax = Vector2.one;
        trans.sizeDelta = Vector2.zero;

        image.color = i.color;

        // Cached colour copy whose alpha Update overwrites each frame, keeping the source RGB.
        c = image.color;

        image.material = MenuManager.Instance.PulseMaterial;
    }

    private void Update()
    {
        time += Time.deltaTime * 3f;

        // time grows by 3 per second, so |sin| peaks about every π/3 ≈ 1.05 s and alpha swings
        // between 0 and 0.45.
        c.a = Mathf.Abs(Mathf.Sin(time)) * 0.45f;
        image.color = c;
    }

    public void Click()
    {
        // Removes the overlay, this component and its click listener, so the pulse runs only until
        // the first click.
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.RemoveListener(Click);
        }
        Destroy(image.gameObject);
        Destroy(this);
    }


}
