using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a flicker between two hit sprites and ends on idleS.
/// </summary>
public class PlayerImage : MonoBehaviour
{
    public Image idle;  // idle 이미지 컴포넌트
    public Sprite idleS;  // 기본 idle 상태의 스프라이트
    public Sprite hsprite1;  // 변경할 첫 번째 스프라이트 
    public Sprite hsprite2;  // 변경할 두 번째 스프라이트

    private Coroutine spriteChangeCoroutine;

    public void StartChangingSprite()
    {
        spriteChangeCoroutine = StartCoroutine(ChangeSpriteTemporarily(idle, hsprite1, hsprite2));
    }

    public void StopChangingSprite()
    {
        if (spriteChangeCoroutine != null)
        {
            StopCoroutine(spriteChangeCoroutine);
            spriteChangeCoroutine = null;
        }
    }

    IEnumerator ChangeSpriteTemporarily(Image image, Sprite newSprite1, Sprite newSprite2)
    {
        // Two cycles of 0.3 s plus 0.3 s give 1.2 s before idle is restored.
        for (int i = 0; i < 2; i++)
        {
            image.sprite = newSprite1;
            yield return new WaitForSeconds(0.3f); // 0.3초 동안 newSprite1로 유지
            image.sprite = newSprite2;
            yield return new WaitForSeconds(0.3f); // 0.3초 동안 newSprite2로 유지
        }

        image.sprite = idleS;  // 다시 idle 상태의 이미지로 복귀
    }
}
