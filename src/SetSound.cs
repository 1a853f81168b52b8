/*
 * Plays sound clips through one AudioSource and types out a dialogue line. ReinforceSound plays
 * the first clip three times, then plays either the third clip with the easter-egg panel and
 * dialogue, or the second clip. One random roll made at the start picks between them. ShowDialogue
 * keeps the confirm button disabled until TypingText has written the last character.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SetSound : MonoBehaviour
{
    public AudioSource firstAudio;
    public AudioClip firstClip;
    public AudioClip secondClip;
    public AudioClip thirdClip;
    public float alternateChance = 0.8f; // 80% 확률
    public GameObject EEP;
    public TextMeshProUGUI EEggD;
    public Button confirmButton;
    public GameObject DialogObject;

    public void Sound()
    {
        firstAudio.PlayOneShot(firstClip);
    }

    public void ReinforceSound()
    {
        StartCoroutine(PlaySoundMultipleTimes());
    }

    IEnumerator PlaySoundMultipleTimes()
    {
        // The roll is taken before the repeats; values below alternateChance take the easter-egg
        // branch, so with the default 0.8 that happens in about 80% of runs.
        float EasterEgg = Random.Range(0, 1f);
        for (int i = 0; i < 3; i++)
        {
            firstAudio.PlayOneShot(firstClip);
            // Waits 0.2 s less than the clip length, so with PlayOneShot each repeat slightly
            // overlaps the one before.
            yield return new WaitForSeconds(firstClip.length - 0.2f);
        }

        if(EasterEgg< alternateChance)
        {
            firstAudio.PlayOneShot(thirdClip);
            EEP.SetActive(true);
            DialogObject.SetActive(false);
            ShowEasterEggDialogue();
        }
        else
        {
            firstAudio.PlayOneShot(secondClip);
        }
    }

    public void ShowDialogue(string message)
    {
        // confirmButton의 interactable을 false로 설정
        confirmButton.interactable = false;

        // 메시지를 한 글자씩 추가
        StartCoroutine(TypingText(message));
    }

    IEnumerator TypingText(string message)
    {
        EEggD.text = ""; // 텍스트를 비움

        // Each character is appended and followed by a 0.02 s wait, so a 50-character message
        // takes about one second.
        foreach (char letter in message)
        {
            EEggD.text += letter; // 한 글자씩 추가
            yield return new WaitForSeconds(0.02f); // 지연 시간 설정
        }

        // 한 글자씩 출력이 모두 완료된 후에 confirmButton을 활성화
        confirmButton.interactable = true;
    }

    public void ShowEasterEggDialogue()
    {
        ShowDialogue("어이쿠! 손이 미끄러졌네.");
    }

}
