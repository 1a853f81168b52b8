using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shakes this panel and briefly swaps in the hurt sprite; the panel always returns to the position
/// recorded at Start.
/// </summary>
public class PanelShake : MonoBehaviour
{
    public float shakeDuration = 0.5f;  // 흔들림 지속 시간
    public float shakeAmount = 20f;  // 흔들림 강도
    public float decreaseFactor = 1f;  // 흔들림 감소 비율

    private RectTransform rectTransform;
    private Vector3 originalPosition;

    public Image image;   // Image 컴포넌트
    public Sprite idleS;  // idle 상태의 스프라이트
    public Sprite hurt;  // hurt 상태의 스프라이트

    private Coroutine hurtChangeCoroutine;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        originalPosition = rectTransform.anchoredPosition; // 초기 위치 저장
    }

    IEnumerator Shake()
    {
        float currentShakeDuration = shakeDuration;

        while (currentShakeDuration > 0)
        {
            // Adds a random offset of up to shakeAmount in each direction; the z part is dropped
            // when assigned to the 2D anchoredPosition.
            rectTransform.anchoredPosition = originalPosition + Random.insideUnitSphere * shakeAmount;
            // With the defaults of 0.5 s and a factor of 1, the shake lasts 0.5 s, and a larger
            // factor shortens it.
            currentShakeDuration -= Time.deltaTime * decreaseFactor;

            yield return null;
        }

        rectTransform.anchoredPosition = originalPosition;
    }

    public IEnumerator HurtChange()
    {
        image.sprite = hurt;  // hurt 상태의 스프라이트로 변경
        yield return new WaitForSeconds(1.6f); // 1.6초동안 기다림
        image.sprite = idleS;  // idle 상태의 이미지로 복귀
    }

    public void ShakePanel()
    {
        StartCoroutine(Shake());
        // Only the latest hurt coroutine is tracked, and Shake coroutines are never stopped, so
        // overlapping calls can run together.
        hurtChangeCoroutine = StartCoroutine(HurtChange());
    }
    public void StopHurtChange()
    {
        if (hurtChangeCoroutine != null)
        {
            StopCoroutine(hurtChangeCoroutine);
            hurtChangeCoroutine = null; // 변수 초기화
        }
    }

}
