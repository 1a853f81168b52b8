using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base class for health bars; it shows PS health as text and as a fraction on the slider.
/// </summary>
public class HpBar : MonoBehaviour
{
    [SerializeField] private Slider HPbar;
    [SerializeField] private PS _ps;

    public PanelShake panelShake;
    public AttackAnimation attackAnimation;

    public TextMeshProUGUI hpStat; // 체력 상태 텍스트

    public Image idleImage;  // idle 이미지 컴포넌트
    public Sprite attackS;  // attack 상태의 스프라이트
    public Sprite idleS;  // 기본 idle 상태의 스프라이트


    private float hprate;
    private void Start()
    {

        // 캐릭터의 체력 바 초기화
        UpdateHPBar();
    }

    private void TakeDamage(int damage)
    {
        // Clamping keeps HP within 0..Max_HP, so the bar value stays within 0..1.
        _ps.HP -= damage; // 체력 감소

      
        // 체력이 음수가 되지 않도록 HP 값 보정
        _ps.HP = Mathf.Clamp(_ps.HP, 0, _ps.Max_HP);

        // 체력 바 갱신
        UpdateHPBar();

        // 판넬 흔들기
        panelShake.ShakePanel();
    }

    public void UpdateHPBar()
    {

        // A Max_HP of 0 would divide by zero here. For example, 30/120 gives 0.25, shown as "30  /
        // 120   (25.00%)".
        hprate = (float)_ps.ReturnHP() / _ps.ReturnMAX_HP() ;
        hpStat.text = _ps.ReturnHP().ToString() + "  /  " + _ps.ReturnMAX_HP().ToString() + "   (" + (hprate * 100).ToString("F2") + "%)";
        // 체력 바에 현재 캐릭터의 체력 값 반영
        HPbar.value = hprate;
    }
    private void Heal(int heal)
    {
        _ps.HP += heal; // 힐량만큼 체력 회복

        // 체력이 최대치를 넘지 않도록 HP 값 보정
        _ps.HP = Mathf.Clamp(_ps.HP, 0, _ps.Max_HP);

        // 체력 바 갱신
        UpdateHPBar();

        // 판넬 흔들기
        panelShake.ShakePanel();
    }
}
