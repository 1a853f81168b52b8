/*
 * Plays the player's attack. ShootArrow stops PlayerImage's sprite coroutine and resets the idle
 * sprite. ShootArrowSequence then times the lunge, the attack sprite, the shoot and hit sounds,
 * and the arrow launch. MoveArrow flies the arrow from startPanel to endPanel, then shakes the
 * panel and refreshes the enemy HP bar.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHP : HpBar
{
    [SerializeField] private PlayerImage playerImage;
    [SerializeField] private EnemyHP _enemyHP;

    public Transform startPanel;
    public Transform endPanel;
    public float duration = 1f;
    public Image arrowImage;
   
    public AudioClip shootSound;
    public AudioClip hitSound;

    public AudioSource hitAudioSource;  // 새로운 AudioSource

    public void ShootArrow()
    {
        // Stopped first so that the flicker coroutine cannot overwrite the sprites this sequence
        // sets.
        playerImage.StopChangingSprite();
        idleImage.sprite = idleS;
        
        //공격 애니메이션 시작 코루틴 실행
        StartCoroutine(ShootArrowSequence());
    }

    IEnumerator ShootArrowSequence()
    {
        attackAnimation.PlayAttackAnimation();

        // Timeline from the call: the attack sprite appears at 0.7 s, the shoot sound plays at 0.8
        // s, and the arrow and hit sound appear at 1.2 s.
        yield return new WaitForSeconds(0.7f); 

        
        idleImage.sprite = attackS;
        yield return new WaitForSeconds(0.1f);

        hitAudioSource.clip = shootSound;
        hitAudioSource.Play();

        yield return new WaitForSeconds(0.4f);

        arrowImage.gameObject.SetActive(true); // 화살 이미지 활성화

        // Both sounds use one AudioSource, so this clip and the Play call that follows replace the
        // shoot sound.
        hitAudioSource.clip = hitSound; // 새로운 AudioSource에 히트 사운드 할당
        hitAudioSource.Play(); // 히트 사운드 재생

        StartCoroutine(MoveArrow()); // 화살 이동 코루틴 시작
    }

    IEnumerator MoveArrow()
    {
        float elapsedTime = 0f;
        Vector3 startingPos = startPanel.position;
        Vector3 targetPos = endPanel.position;

        arrowImage.transform.position = startingPos;

        // The elapsed/duration fraction moves the arrow linearly; after the loop it is snapped
        // onto the end panel.
        while (elapsedTime < duration)
        {
            arrowImage.transform.position = Vector3.Lerp(startingPos, targetPos, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

       
        arrowImage.transform.position = targetPos;
        arrowImage.gameObject.SetActive(false); // 화살 이미지 비활성화

        panelShake.ShakePanel();
        // The enemy bar is redrawn only when the arrow lands, so a changed HP value shows on
        // impact.
        _enemyHP.UpdateHPBar();

        idleImage.sprite = idleS;
      
        
    }

}
