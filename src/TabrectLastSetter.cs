/*
 * Shows or hides a tab page by its toggle. A page whose toggle is on has its frame at the origin,
 * and one whose toggle is off is moved 10000 units down, out of view.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabrectLastSetter : MonoBehaviour
{
    public Toggle my_toggle;
    public RectTransform my_frame;
    public int my_def_id;

    private void OnEnable()
    {
        if(my_frame && my_toggle)
        {
            if (my_toggle.isOn)
            {
                my_frame.anchoredPosition = Vector2.zero;
            }
            else
            {
                my_frame.anchoredPosition = new Vector2(0, -10000);
            }
        }
    }

    /// <summary>
    /// Also reorders the tab. A tab that is on goes last among its siblings, and a tab that is off
    /// returns to sibling index my_def_id.
    /// </summary>
    public void SetPageSibling()
    {
        if (my_toggle && my_frame)
        {
            if (my_toggle.isOn)
            {
                my_frame.anchoredPosition = Vector2.zero;
                transform.SetAsLastSibling();
            }
            else
            {
                my_frame.anchoredPosition = new Vector2(0, -10000);
                transform.SetSiblingIndex(my_def_id);
            }
        }
    }

}
