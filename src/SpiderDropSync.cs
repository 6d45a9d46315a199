/*
 * Keeps a drop Animator in step with the spider's sprite animation, firing one of three triggers
 * when the spider's sprite changes to a specific frame name.
 */
using AC;
using UnityEngine;

public class SpiderDropSync : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spiderSprite;

    [SerializeField] private Animator spiderAnimator;
    [SerializeField] private Animator dropAnimator;
    /// <summary>
    /// Null at start, so the first frame always counts as a change.
    /// </summary>
    private string lastSpriteName;

    void Update()
    {
        // A trigger fires once when the frame is reached, not on every frame it stays.
        if (spiderSprite.sprite.name == lastSpriteName)
        {
            return;
        }
        lastSpriteName = spiderSprite.sprite.name;

        // Other frame names only update lastSpriteName.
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
