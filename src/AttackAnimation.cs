/*
 * Moves a UI panel through a scripted lunge: toward a fixed screen point, a short pull back, a
 * fast jab forward, a one-second hold, and then back to where it sat at Start. The sequence waits
 * for each MoveToPosition leg to finish before it starts the next, so the legs of one call never
 * overlap.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AttackAnimation : MonoBehaviour
{
    public RectTransform panel;
    public float speed = 5f;
    /// <summary>
    /// Captured once in Start, so the return leg goes back to the start-time position even if the
    /// panel was moved later.
    /// </summary>
    private Vector3 originalPosition;

    void Start()
    {
        // 초기 위치 저장
        originalPosition = panel.position;
    }

    public void PlayAttackAnimation()
    {
        StartCoroutine(PAttackCoroutine());
    }

    IEnumerator PAttackCoroutine()
    {
        // 패널을 중앙으로 이동
        Vector3 centralPosition = new Vector3(700, 1000, 0);
        yield return StartCoroutine(MoveToPosition(panel, centralPosition, 0.6f));

        // 패널을 조금 뒤로 이동
        Vector3 backPosition = centralPosition - new Vector3(50, 0, 0);
        yield return StartCoroutine(MoveToPosition(panel, backPosition, 0.3f));

        // 패널을 앞으로 이동
        Vector3 forwardPosition = backPosition + new Vector3(200, 0, 0);
        // From central (700,1000,0), back is (650,1000,0) and forward is (850,1000,0), so the jab
        // crosses 200 units in 0.1 s.
        yield return StartCoroutine(MoveToPosition(panel, forwardPosition, 0.1f));

        // 잠시 대기 후 원래 위치로 복귀
        yield return new WaitForSeconds(1f);
        yield return StartCoroutine(MoveToPosition(panel, originalPosition, 0.5f));
    }

    IEnumerator MoveToPosition(RectTransform target, Vector3 targetPosition, float duration)
    {
        Vector3 startPosition = target.position;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            target.position = Vector3.Lerp(startPosition, targetPosition, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The last lerp fraction inside the loop stays below 1, so this assignment makes each leg
        // end exactly on its target.
        target.position = targetPosition;
    }
}
