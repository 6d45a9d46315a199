using AC;
using UnityEngine;

/// <summary>
/// Each listed first frame of a spider animation fires the matching drop trigger, so the drop stays
/// in sync with the spider.
/// </summary>
public class SpiderDropSync : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spiderSprite;

    [SerializeField] private Animator spiderAnimator;
    [SerializeField] private Animator dropAnimator;

    void Update()
    {
        if (spiderSprite.sprite.name == "SPIDER_Idle_000")
        {
            dropAnimator.SetTrigger("DropSpider0");
        }
        else if (spiderSprite.sprite.name == "SpiderDance1_000")
        {
            dropAnimator.SetTrigger("DropSpider1");
        }
        else if (spiderSprite.sprite.name == "SpiderDance3_000")
        {
            dropAnimator.SetTrigger("DropSpider3");
        }
    }
}
