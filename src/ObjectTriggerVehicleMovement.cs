using UnityEngine;
using System.Collections;

/// <summary>
/// 특정 오브젝트가 트리거 오브젝트 안에 들어오면 차량을 앞뒤로 미리 정해진 시간만큼 이동시키는 스크립트
/// </summary>
public class ObjectTriggerVehicleMovement : MonoBehaviour
{
    [Header("트리거 설정")]
    [SerializeField] private GameObject triggerObject;           // 특정 오브젝트 (플레이어 또는 특정 객체)
    [SerializeField] private GameObject triggerCollider;         // 콜라이더를 가진 트리거 오브젝트
    [SerializeField] private bool canTriggerMultipleTimes = false;  // 여러 번 트리거 가능 여부
    [SerializeField] private float triggerCooldown = 1f;         // 트리거 쿨다운 시간 (초)

    [Header("차량 설정")]
    [SerializeField] private GameObject targetVehicle;           // 이동시킬 차량 오브젝트
    [SerializeField] private float forwardDuration = 3f;         // 앞으로 이동하는 시간 (초)
    [SerializeField] private float backwardDuration = 3f;        // 뒤로 이동하는 시간 (초)
    [SerializeField] private float moveSpeed = 5f;               // 이동 속도
    [SerializeField] private bool infiniteMovement = true;       // 무한대 반복 여부
    [SerializeField] private float pauseDuration = 0.5f;         // 이동 방향 전환 사이의 정지 시간

    [Header("신호등 설정")]
    [SerializeField] private TrafficLight targetTrafficLight;    // 신호등 설정

    [Header("디버깅")]
    [SerializeField] private bool debugMode = false;             // 디버그 모드 활성화 여부

    // 내부 변수
    private bool isTriggered = false;                            // 이미 트리거되었는지 여부
    private bool isMoving = false;                              // 차량이 이동 중인지 여부
    private bool shouldStopMoving = false;                      // 차량 이동을 중단해야 하는지 여부
    private int triggerObjectId = -1;                            // 트리거 오브젝트의 ID
    private VehicleController vehicleController;                // 차량 컨트롤러
    private Collider colliderComponent;                         // 콜라이더 컴포넌트

    private void Start()
    {
        // 초기화
        isTriggered = false;
        // Start is also the reset called by StopVehicleMovement, so isMoving is left to MoveVehicle,
        // which clears it when the run really ends.
        triggerObjectId = -1;

        // 참조 검증
        ValidateReferences();

        // 트리거 오브젝트 ID 저장
        if (triggerObject != null)
        {
            triggerObjectId = triggerObject.GetInstanceID();
        }
    }

    /// <summary>
    /// 참조 검증 메서드
    /// </summary>
    private void ValidateReferences()
    {
        // 트리거 오브젝트 검증
        if (triggerObject == null)
        {
            Debug.LogError("ObjectTriggerVehicleMovement: 트리거할 오브젝트가 설정되지 않았습니다.");
        }

        // 트리거 콜라이더 검증
        if (triggerCollider == null)
        {
            // 콜라이더가 없으면 현재 오브젝트 사용
            triggerCollider = this.gameObject;
            Debug.Log("ObjectTriggerVehicleMovement: 트리거 콜라이더가 설정되지 않아 현재 오브젝트를 사용합니다.");
        }

        // 콜라이더 컴포넌트 확인 및 설정
        colliderComponent = triggerCollider.GetComponent<Collider>();
        if (colliderComponent == null)
        {
            // 콜라이더가 없으면 추가
            colliderComponent = triggerCollider.AddComponent<BoxCollider>();
            Debug.Log("ObjectTriggerVehicleMovement: 트리거 콜라이더에 콜라이더 컴포넌트가 없어서 BoxCollider를 추가했습니다.");
        }

        // 콜라이더가 트리거로 설정되었는지 확인
        if (!colliderComponent.isTrigger)
        {
            colliderComponent.isTrigger = true;
            Debug.Log("ObjectTriggerVehicleMovement: 콜라이더를 트리거로 설정했습니다.");
        }

        // 대상 차량 검증
        if (targetVehicle == null)
        {
            Debug.LogError("ObjectTriggerVehicleMovement: 대상 차량이 설정되지 않았습니다.");
            // OnTriggerEnter still fires on a disabled component, so the guards there still run
            // without a target vehicle.
            enabled = false;
        }
        else
        {
            // 차량 컨트롤러 검색 및 저장
            vehicleController = targetVehicle.GetComponent<VehicleController>();
        }
    }

    /// <summary>
    /// 트리거 충돌 처리
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // 현재 게임 오브젝트가 활성화되어 있는지 확인
        if (!gameObject.activeSelf)
        {
            // activeSelf ignores parent state, so only this object's own active flag is checked.
            return; // 비활성화된 게임 오브젝트에서는 작동하지 않음
        }

        // 이미 이동 중이면 무시
        if (isMoving)
        {
            return;
        }

        // 이미 트리거되었으면 무시 (쿨다운 완료 또는 StopVehicleMovement 초기화 후 다시 트리거 가능)
        if (isTriggered)
        {
            return;
        }

        // 지정된 트리거 오브젝트가 트리거에 들어왔는지 확인
        if (triggerObjectId != -1 && other.gameObject.GetInstanceID() == triggerObjectId)
        {
            // 트리거 활성화
            isTriggered = true;
            // Must be cleared before starting, since StopVehicleMovement leaves it true and the
            // loop would quit after its first pause.
            shouldStopMoving = false; // 이동 중단 플래그 초기화

            // 신호등을 녹색 상태로 설정
            if (targetTrafficLight != null)
            {
                // Near-zero times for indices 0 and 1 and a huge time for index 2 hold the light
                // on index 2; nothing here restores the old durations.
                targetTrafficLight.lightDuration[0] = 0.0001f;
                targetTrafficLight.lightDuration[1] = 0.0001f;
                targetTrafficLight.lightDuration[2] = 1e+25f;
            }

            if (debugMode && targetVehicle != null)
            {
                Debug.Log("ObjectTriggerVehicleMovement: 지정된 오브젝트 '" + triggerObject.name + "'가 트리거에 들어왔습니다. 차량 '" + targetVehicle.name + "' 이동 시작");
            }

            // 차량 이동 코루틴 시작
            StartCoroutine(MoveVehicle());
        }
    }

    /// <summary>
    /// 외부에서 차량 이동을 중단하기 위한 메서드
    /// </summary>
    public void StopVehicleMovement()
    {
        // The running coroutine sees the flag and clears isMoving when it ends; until then a new
        // trigger is ignored.
        shouldStopMoving = true;
        // Start 메서드 실행하여 초기화
        Start();
    }

    /// <summary>
    /// 차량을 시간 기반으로 이동시키는 코루틴
    /// </summary>
    private IEnumerator MoveVehicle()
    {
        if (targetVehicle == null)
        {
            yield break;
        }

        // Set after the null check, so a missing vehicle never leaves isMoving stuck true.
        isMoving = true;

        do
        {
            // 차량 컨트롤러 사용 (Carla 차량 등)
            if (vehicleController != null)
            {
                // 컨트롤러를 통한 차량 제어
                if (debugMode)
                {
                    Debug.Log("ObjectTriggerVehicleMovement: 차량 '" + targetVehicle.name + "'을(를) 앞으로 " + forwardDuration + "초 동안 이동합니다.");
                }

                // 차량 앞으로 이동
                vehicleController.SetControl(moveSpeed, 0, false); // 차량 컨트롤러 앞으로 주행 명령
                // A stop request is seen only after each pause, so in controller mode stopping can
                // take up to a move time plus a pause.
                yield return new WaitForSeconds(forwardDuration);

                // 정지
                vehicleController.SetControl(0, 0, false);
                yield return new WaitForSeconds(pauseDuration);

                // 차량 제어 중단 확인
                if (shouldStopMoving)
                {
                    break;
                }

                if (debugMode)
                {
                    Debug.Log("ObjectTriggerVehicleMovement: 차량 '" + targetVehicle.name + "'을(를) 뒤로 " + backwardDuration + "초 동안 이동합니다.");
                }

                // 차량 뒤로 이동
                vehicleController.SetControl(-moveSpeed, 0, false); // 차량 컨트롤러 뒤로 주행 명령
                yield return new WaitForSeconds(backwardDuration);

                // 정지
                vehicleController.SetControl(0, 0, false);
                yield return new WaitForSeconds(pauseDuration);
                
                // 차량 뒤로 이동까지 완료 후 중단 확인
                if (shouldStopMoving)
                {
                    break;
                }
            }
            else
            {
                // 물리 또는 수동 차량 제어
                Rigidbody rb = targetVehicle.GetComponent<Rigidbody>();
                bool useRigidbody = (rb != null);

                // 차량의 전방 방향
                Vector3 forwardDir = targetVehicle.transform.forward;

                // 앞으로 이동
                float timer = 0f;
                while (timer < forwardDuration)
                {
                    if (shouldStopMoving)
                    {
                        break;
                    }

                    // Frame-based timing can overshoot the duration by one frame; for example 5
                    // units/s for 3 s moves about 15 units.
                    timer += Time.deltaTime;

                    if (useRigidbody)
                    {
                        // Rigidbody 기반 이동
                        rb.linearVelocity = forwardDir * moveSpeed;
                    }
                    else
                    {
                        // Transform 기반 이동
                        targetVehicle.transform.position += forwardDir * moveSpeed * Time.deltaTime;
                    }

                    yield return null;
                }

                if (shouldStopMoving)
                {
                    break;
                }

                // 정지
                if (useRigidbody)
                {
                    rb.linearVelocity = Vector3.zero;
                }

                yield return new WaitForSeconds(pauseDuration);
                
                // 정지 후 중단 확인
                if (shouldStopMoving)
                {
                    break;
                }

                // 뒤로 이동
                timer = 0f;
                while (timer < backwardDuration)
                {
                    if (shouldStopMoving)
                    {
                        break;
                    }

                    timer += Time.deltaTime;

                    if (useRigidbody)
                    {
                        // Rigidbody 기반 이동
                        rb.linearVelocity = -forwardDir * moveSpeed;
                    }
                    else
                    {
                        // Transform 기반 이동
                        targetVehicle.transform.position -= forwardDir * moveSpeed * Time.deltaTime;
                    }

                    yield return null;
                }

                if (shouldStopMoving)
                {
                    break;
                }

                // 정지
                if (useRigidbody)
                {
                    rb.linearVelocity = Vector3.zero;
                }

                yield return new WaitForSeconds(pauseDuration);
                
                // 뒤로 이동 후 중단 확인
                if (shouldStopMoving)
                {
                    break;
                }
            }
        }
        while (infiniteMovement && !shouldStopMoving);

        // 최종 정지
        if (vehicleController != null)
        {
            vehicleController.SetControl(0, 0, false);
        }
        else
        {
            Rigidbody rb = targetVehicle.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.linearVelocity = Vector3.zero;
            }
        }

        // Here isMoving is cleared when the loop ends for any reason, so with infiniteMovement off
        // a new trigger is possible after one cycle plus the cooldown.
        isMoving = false;

        if (canTriggerMultipleTimes)
        {
            // 쿨다운 대기
            yield return new WaitForSeconds(triggerCooldown);
            // With canTriggerMultipleTimes off, isTriggered stays true until Start runs again
            // through StopVehicleMovement.
            isTriggered = false;

            if (debugMode)
            {
                Debug.Log("ObjectTriggerVehicleMovement: 트리거 쿨다운 완료. 다시 트리거 가능");
            }
        }
    }

    // 에디터 시각화 (Scene 뷰에서만 보임)
    private void OnDrawGizmos()
    {
        // 트리거 콜라이더 표시
        if (triggerCollider != null)
        {
            Gizmos.color = Color.yellow;
            Collider collider = triggerCollider.GetComponent<Collider>();
            if (collider != null && collider is BoxCollider)
            {
                BoxCollider boxCollider = collider as BoxCollider;
                Matrix4x4 previousMatrix = Gizmos.matrix;
                // The local matrix lets the wire box match the collider's rotation and scale; the
                // old matrix is restored for the later draws.
                Gizmos.matrix = triggerCollider.transform.localToWorldMatrix;
                Gizmos.DrawWireCube(boxCollider.center, boxCollider.size);
                Gizmos.matrix = previousMatrix;
            }
            else
            {
                Gizmos.DrawWireSphere(triggerCollider.transform.position, 1f);
            }
        }

        // 트리거 오브젝트와 콜라이더 연결선 표시
        if (triggerObject != null && triggerCollider != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(triggerObject.transform.position, triggerCollider.transform.position);
        }

        // 차량 시각화
        if (targetVehicle != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(targetVehicle.transform.position, 0.5f);
            Gizmos.DrawRay(targetVehicle.transform.position, targetVehicle.transform.forward * 2f);

            // 차량과 트리거 연결선 표시
            if (triggerCollider != null)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(triggerCollider.transform.position, targetVehicle.transform.position);
            }
        }
    }
}
