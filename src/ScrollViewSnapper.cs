/*
 * Steps a ScrollRect's content one child at a time, sliding it with the RectTransform LerpTo
 * extension and then raising OnValueChange with the chosen child's GameObject. Awake caches the
 * viewport width as the spacing and resets index to 0. Start reports the first child, so the
 * content needs at least one child. Because of ExecuteInEditMode, these callbacks also run in the
 * editor. AdjustSize, run from the context menu, sets the layout group's spacing and padding.
 */
using UnityEngine;
using UnityEngine.UI;
using CrazySub.Events;

[RequireComponent(typeof(ScrollRect))]
[ExecuteInEditMode]
public class ScrollViewSnapper : MonoBehaviour
{
    public float transitionTime = 0.2f;
    public GameObjectUnityEvent OnValueChange;

    private int index;
    private float spacing;
    private ScrollRect scrollRect;
    private void Awake()
    {
        index = 0;
        // The width is measured once, so resizing the viewport later does not change the page
        // targets.
        spacing = GetComponent<RectTransform>().rect.width;
        scrollRect = GetComponent<ScrollRect>();
    }

    void Start()
    {
        FireValueChange();
    }

    public void Next()
    {
        // Stops at the last child, which keeps index within 0 to childCount minus 1.
        if (index + 1 >= scrollRect.content.childCount)
        {
            return;
        }

        index++;
        RectTransform rect = scrollRect.content.GetChild(index) as RectTransform;
        // The target x is minus the child's anchoredPosition.x plus half the width, so width 400
        // with a child at 1000 gives -800; FireValueChange is the completion callback.
        StartCoroutine(scrollRect.content.LerpTo(new Vector2(-rect.anchoredPosition.x + (spacing / 2), 0), transitionTime, FireValueChange));
    }

    public void Previous()
    {
        if (index - 1 < 0)
        {
            return;
        }

        index--;
        RectTransform rect = scrollRect.content.GetChild(index) as RectTransform;
        StartCoroutine(scrollRect.content.LerpTo(new Vector2(-rect.anchoredPosition.x + (spacing / 2), 0), transitionTime, FireValueChange));
    }

    private void FireValueChange()
    {
        OnValueChange.Invoke(scrollRect.content.GetChild(index).gameObject);
    }

    private void Snap(Vector2 position)
    {
        Vector2 size = GetComponent<RectTransform>().rect.size;
        for (int i = 0; i < scrollRect.content.childCount; i++)
        {
            // Each child is tested with a rect of the viewport's size placed at the child's world
            // position, and the first one containing this object's position is logged.
            if (new Rect(scrollRect.content.GetChild(i).position, size).Contains(transform.position))
            {
                Debug.Log(scrollRect.content.GetChild(i).name);
                return;
            }
        }
    }

    [ContextMenu("Adjust Size")]
    private void AdjustSize()
    {
        HorizontalLayoutGroup itemList = scrollRect.content.GetComponent<HorizontalLayoutGroup>();
        if (itemList != null)
        {
            float width = GetComponent<RectTransform>().rect.width;
            RectOffset padding = new RectOffset();
            if (itemList.transform.childCount > 0)
            {
                // The padding lets the first and last child sit centered, so width 400 with a
                // first child 100 wide gives left padding 150.
                padding.left = (int)((width / 2f) - (itemList.transform.GetChild(0).GetComponent<RectTransform>().rect.width / 2f));
                padding.right = (int)((width / 2f) - (itemList.transform.GetChild(itemList.transform.childCount - 1).GetComponent<RectTransform>().rect.width / 2f));
            }
            // Spacing equals the viewport width, so neighbouring children sit at least one
            // viewport apart.
            itemList.spacing = width;
            itemList.padding = padding;
        }
    }
}
