using UnityEngine;

/// <summary>
/// 캐릭터 스탯: HpBar가 읽고 쓰는 체력과 최대 체력.
/// </summary>
public class PS : MonoBehaviour
{
    public int HP;
    public int Max_HP;

    public int ReturnHP()
    {
        return HP;
    }

    public int ReturnMAX_HP()
    {
        return Max_HP;
    }
}
