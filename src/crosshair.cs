/*
 * Animates a four-part UI crosshair each frame. The arm images fade toward visible and the center
 * toward active, and everything turns red while firing. The arms' distance from the center widens
 * with firing and walking. Nothing in this class sets those flags; Update only reads them.
 */
using UnityEngine;
using UnityEngine.UI;

public class crosshair : MonoBehaviour
{
    public bool active = true;
    public bool visible = true;
    public bool firing;
    public bool walking;

    public float minSpace = 30;
    public float maxSpace = 50;
    public float curSpace = 1;


    private float runningSpace;

    public RectTransform up;
    public RectTransform down;
    public RectTransform left;
    public RectTransform right;

    public Image center;
    // Update is called once per frame
    void Update()
    {
        setImgVisible(up.GetComponent<Image>(), visible);
        setImgVisible(down.GetComponent<Image>(), visible);
        setImgVisible(left.GetComponent<Image>(), visible);
        setImgVisible(right.GetComponent<Image>(), visible);
        setImgVisible(center, active);
        // runningSpace eases toward minSpace while walking and back to 0 otherwise, and is added
        // on top of the base spread.
        runningSpace = Mathf.Lerp(runningSpace, walking ? minSpace : 0, 0.2f);
        // Example: with min 30 and max 50, firing drives the base toward 100 and steady walking
        // adds about 30 more.
        curSpace = Mathf.Lerp(curSpace, firing ? maxSpace * 2 : minSpace, 0.5f) + runningSpace;
        setSpaces();
    }
    void setSpaces()
    {
        up.anchoredPosition = new Vector2(0, curSpace);
        down.anchoredPosition = new Vector2(0, -curSpace);
        left.anchoredPosition = new Vector2(-curSpace, 0);
        right.anchoredPosition = new Vector2(curSpace, 0);
    }
    void setImgVisible(Image _img, bool visibility)
    {
        // Alpha moves halfway to its target each frame, and firing zeroes green and blue.
        _img.color = new Color(1, firing ? 0 : 1, firing ? 0 : 1, Mathf.Lerp(_img.color.a, visibility ? 1 : 0, 0.5f));
    }
    public void changeColor(Color color)
    {
        // Update rewrites the color of the four arms and the center every frame.
        foreach (Image i in this.GetComponentsInChildren<Image>())
            i.color = color;
    }
}
