/*
 * Scrolls a horizontal reward list so that one chosen button is brought toward the middle of the
 * view before the sub-menu opens. Awake collects the content's direct children, sorted left to
 * right, as the buttons. Open takes the start index from the previous scene id when returning from
 * the reward scene with no previous sub-menu. Otherwise it takes the first table whose money
 * reaches the price of its first reward. The index is then converted to a clamped x offset for the
 * content.
 */
using UnityEngine;

public class SubMenuControllerReward : SubMenuController
{
    public UnityEngine.UI.ScrollRect srollViewRect;
    public GameObject scrollViewContent;

    /// <summary>
    /// Index of the button to bring into view; when it stays -1, (index + 1) is 0 and the clamp
    /// leaves the content at its left edge.
    /// </summary>
    private int _beginButtonScroll;
    private System.Collections.Generic.List<GameObject> listButton = new System.Collections.Generic.List<GameObject>();

    protected override void Awake()
    {
        base.Awake();

        // GetComponentsInChildren also returns deeper descendants and the content itself; the
        // parent test keeps only direct children.
        Transform[] subTransform = scrollViewContent.GetComponentsInChildren<Transform>();
        for (int indexTransform = 0; indexTransform < subTransform.Length; ++indexTransform)
        {
            if (subTransform[indexTransform].parent == scrollViewContent.transform)
            {
                listButton.Add(subTransform[indexTransform].gameObject);
            }
        }

        // Sorting by x makes list index i the i-th button from the left, which Open pairs with
        // table i + 1.
        listButton.Sort((x, y) => x.GetComponent<RectTransform>().position.x.CompareTo(y.GetComponent<RectTransform>().position.x));
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void Open()
    {
        _beginButtonScroll = -1;

        if (MenusController.menuController.prevSubMenu == null
            && AppController.appController.managerScene.m_prevSceneType == ManagerScene.SCENE_TAG_MENU_REWARD
            && AppController.appController.managerScene.m_prevSceneId > 0)
        {
            // Scene ids count from 1, button indices from 0.
            _beginButtonScroll = AppController.appController.managerScene.m_prevSceneId - 1;
        }

        if (_beginButtonScroll == -1)
        {
            for (int indexButton = 0; indexButton < listButton.Count; ++indexButton)
            {
                // Reward 0 of table indexButton + 1; the first table that can afford it wins.
                ManagerMetaGameEduc04.RewardDesc rewardDesc = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetRewardDesc(indexButton + 1, 0);
                if (rewardDesc != null
                    && AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetMoneyFromTable(indexButton + 1) >= rewardDesc.price)
                {
                    _beginButtonScroll = indexButton;
                    break;
                }
            }
        }

        // position viewscroll
        float view = 0;
        float viewHalf = 0;
        if (srollViewRect && srollViewRect.GetComponent<RectTransform>())
        {
            view = srollViewRect.GetComponent<RectTransform>().rect.width;
            viewHalf = view / 2.0f;
        }

        if (listButton.Count > 0)
        {
            // size
            float fContentSize = scrollViewContent.GetComponent<RectTransform>().sizeDelta.x;
            // Assumes equal-width buttons: the content width divided by the button count.
            float fButtonSize = fContentSize / listButton.Count;
            
            // position
            float contentPos = viewHalf - fButtonSize * (_beginButtonScroll+1) + listButton[0].GetComponent<RectTransform>().localPosition.x;
            // The two clamps keep the offset between -(content - view) and 0, so no empty space
            // shows at either end; in the example this is [-1200, 0], and -800 stays.
            contentPos = Mathf.Min(contentPos, 0);
            contentPos = Mathf.Max(contentPos, -fContentSize + view);

            Vector3 tmpPos = scrollViewContent.GetComponent<RectTransform>().localPosition;
            tmpPos.x = contentPos;
            scrollViewContent.GetComponent<RectTransform>().localPosition = tmpPos;
        }


        // The content is already placed when base.Open runs.
        base.Open();
    }
}
