using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy turn; the hit effects are timed to match the 0.6 s approach in AttackAnimation.
/// </summary>
public class EnemyHP : HpBar
{
    public GameObject biteImage;
    public AudioSource AaudioSource; // 상대가 때리는 소리
    public AudioSource WaudioSource; // 내가 피격당했을 때의 소리

    public AudioClip AClip;
    public AudioClip hClip1; // 공격 소리 1
    public AudioClip hClip2; // 공격 소리 2
    public AudioClip hClip3; // 공격 소리 3
    public AudioClip hClip4; // 공격 소리 4
    public AudioClip hClip5; // 공격 소리 5

    public void AttackPlayer()
    {
        // 공격 애니메이션과 피격 이미지 출력 코루틴 시작
        attackAnimation.PlayAttackAnimation();

        // 랜덤으로 공격 소리 선택
        float hitSoundChance = Random.Range(0f, 1f);
        // Five equal 0.2 bands give each hit clip a 20% chance.
        if (hitSoundChance < 0.2f)
        {
            AaudioSource.clip = hClip1;
        }
        else if (hitSoundChance >= 0.2f && hitSoundChance < 0.4f)
        {
            AaudioSource.clip = hClip2;
        }
        else if (hitSoundChance >= 0.4f && hitSoundChance < 0.6f)
        {
            AaudioSource.clip = hClip3;
        }
        else if (hitSoundChance >= 0.6f && hitSoundChance < 0.8f)
        {
            AaudioSource.clip = hClip4;
        }
        else
        {
            AaudioSource.clip = hClip5;
        }

        WaudioSource.clip = AClip; // WaudioSource에 AClip 할당
        StartCoroutine(AttackSound()); // WaudioSource를 재생하는 코루틴 시작
        StartCoroutine(HideImageAfterAnimation());
    }

    IEnumerator AttackSound()
    {
        // Starts the attack sound 0.2 s into the lunge.
        yield return new WaitForSeconds(0.2f); // 조금 기다린 후
        WaudioSource.Play(); // WaudioSource 재생
    }

    IEnumerator HideImageAfterAnimation()
    {
        // 애플리케이션이 0.6초 동안 이동한 후에 작업 시작
        yield return new WaitForSeconds(0.6f);

        panelShake.ShakePanel();

        // 피격 이미지를 잠시 출력
        AaudioSource.Play();
        biteImage.SetActive(true);

        yield return new WaitForSeconds(1f);
        biteImage.SetActive(false);
    }
}
