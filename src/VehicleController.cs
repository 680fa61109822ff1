using UnityEngine;

/// <summary>
/// SetControl로 받은 속도, 조향, 브레이크 명령을 매 프레임 차량에 적용하는 스크립트
/// </summary>
public class VehicleController : MonoBehaviour
{
    // 내부 변수
    private float currentSpeed = 0f;                             // 전방 속도 (초당 거리, 음수면 후진)
    private float currentSteer = 0f;                             // 조향 (초당 회전 각도)
    private bool isBraking = false;                              // 브레이크 여부

    /// <summary>
    /// 차량 제어 명령 설정 메서드
    /// </summary>
    public void SetControl(float speed, float steer, bool brake)
    {
        currentSpeed = speed;
        currentSteer = steer;
        isBraking = brake;
    }

    private void Update()
    {
        // 브레이크 중에는 정지
        if (isBraking)
        {
            return;
        }

        // 조향 후 전방 방향으로 이동
        transform.Rotate(0f, currentSteer * Time.deltaTime, 0f);
        transform.position += transform.forward * currentSpeed * Time.deltaTime;
    }
}
