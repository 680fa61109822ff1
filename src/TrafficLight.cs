using UnityEngine;

/// <summary>
/// 신호등의 상태를 정해진 시간마다 차례로 바꾸고 현재 상태의 램프만 켜는 스크립트 (상태 2 = 녹색)
/// </summary>
public class TrafficLight : MonoBehaviour
{
    [Header("신호 설정")]
    public float[] lightDuration = { 3f, 1f, 3f };               // 각 상태를 유지하는 시간 (초)

    [Header("램프 설정")]
    [SerializeField] private GameObject[] lights = new GameObject[3];  // 상태별 램프 오브젝트

    // 내부 변수
    private int currentState = 0;                                // 현재 상태 인덱스
    private float stateTimer = 0f;                               // 현재 상태 경과 시간

    private void Start()
    {
        // 초기 램프 표시
        UpdateLights();
    }

    private void Update()
    {
        stateTimer += Time.deltaTime;

        // 현재 상태의 시간이 지나면 다음 상태로 이동 (마지막 상태 다음은 0)
        if (stateTimer >= lightDuration[currentState])
        {
            stateTimer = 0f;
            currentState = (currentState + 1) % lightDuration.Length;
            UpdateLights();
        }
    }

    /// <summary>
    /// 현재 상태의 램프만 켜는 메서드
    /// </summary>
    private void UpdateLights()
    {
        for (int i = 0; i < lights.Length; i++)
        {
            if (lights[i] != null)
            {
                lights[i].SetActive(i == currentState);
            }
        }
    }
}
