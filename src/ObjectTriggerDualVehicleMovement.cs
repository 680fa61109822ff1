using UnityEngine;
using System.Collections;

/// <summary>
/// 특정 오브젝트가 트리거 오브젝트 안에 들어오면 두 개의 차량을 동시에 앞뒤로 미리 정해진 시간만큼 이동시키는 스크립트
/// </summary>
public class ObjectTriggerDualVehicleMovement : MonoBehaviour
{
    [Header("트리거 설정")]
    [SerializeField] private GameObject triggerObject;           // 특정 오브젝트 (플레이어 또는 특정 객체)
    [SerializeField] private GameObject triggerCollider;         // 콜라이더를 가진 트리거 오브젝트
    [SerializeField] private bool canTriggerMultipleTimes = false;  // 여러 번 트리거 가능 여부
    [SerializeField] private float triggerCooldown = 1f;         // 트리거 쿨다운 시간 (초)

    [Header("첫 번째 차량 설정")]
    [SerializeField] private GameObject targetVehicle1;          // 첫 번째 차량 오브젝트
    [SerializeField] private float vehicle1ForwardDuration = 3f; // 첫 번째 차량 앞으로 이동 시간
    [SerializeField] private float vehicle1BackwardDuration = 3f;// 첫 번째 차량 뒤로 이동 시간
    [SerializeField] private float vehicle1MoveSpeed = 5f;       // 첫 번째 차량 이동 속도

    [Header("두 번째 차량 설정")]
    [SerializeField] private GameObject targetVehicle2;          // 두 번째 차량 오브젝트
    [SerializeField] private float vehicle2ForwardDuration = 2f; // 두 번째 차량 앞으로 이동 시간
    [SerializeField] private float vehicle2BackwardDuration = 2f;// 두 번째 차량 뒤로 이동 시간
    [SerializeField] private float vehicle2MoveSpeed = 8f;       // 두 번째 차량 이동 속도

    [Header("공통 설정")]
    [SerializeField] private bool infiniteMovement = true;       // 무한대 반복 여부
    [SerializeField] private float vehicle1PauseDuration = 0.5f; // 첫 번째 차량 앞뒤 이동 사이 정지 시간
    [SerializeField] private float vehicle2PauseDuration = 0.3f; // 두 번째 차량 앞뒤 이동 사이 정지 시간

    [Header("신호등 설정")]
    [SerializeField] private TrafficLight targetTrafficLight;    // 신호등 설정

    [Header("디버깅")]
    [SerializeField] private bool debugMode = false;             // 디버그 모드 활성화 여부

    // 내부 변수
    private bool isTriggered = false;                            // 이미 트리거되었는지 여부
    private bool isMoving = false;                              // 차량이 이동 중인지 여부
    private bool shouldStopMoving = false;                      // 차량 이동을 중단해야 하는지 여부
    private int triggerObjectId = -1;                            // 트리거 오브젝트의 ID
    private VehicleController vehicleController1;                // 첫 번째 차량 컨트롤러
    private VehicleController vehicleController2;                // 두 번째 차량 컨트롤러
    private int movingVehicleCount = 0;                          // 이동 중인 차량 코루틴 수
    private Collider colliderComponent;                         // 콜라이더 컴포넌트

    private void Start()
    {
        // 초기화
        isTriggered = false;
        // Start doubles as the reset used by StopVehicleMovement, so every flag it clears here
        // must be safe to clear while a movement coroutine may still be running; isMoving is left
        // to MoveAllVehicles.
        triggerObjectId = -1;

        // 참조 검증
        ValidateReferences();

        // 트리거 오브젝트 ID 저장
        if (triggerObject != null)
        {
            // The instance ID is compared in OnTriggerEnter; -1 means no trigger object, and then
            // no entry ever starts movement.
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
            Debug.LogError("ObjectTriggerDualVehicleMovement: 트리거할 오브젝트가 설정되지 않았습니다.");
        }

        // 트리거 콜라이더 검증
        if (triggerCollider == null)
        {
            // 콜라이더가 없으면 현재 오브젝트 사용
            triggerCollider = this.gameObject;
            Debug.Log("ObjectTriggerDualVehicleMovement: 트리거 콜라이더가 설정되지 않아 현재 오브젝트를 사용합니다.");
        }

        // 콜라이더 컴포넌트 확인 및 설정
        colliderComponent = triggerCollider.GetComponent<Collider>();
        if (colliderComponent == null)
        {
            // 콜라이더가 없으면 추가
            colliderComponent = triggerCollider.AddComponent<BoxCollider>();
            Debug.Log("ObjectTriggerDualVehicleMovement: 트리거 콜라이더에 콜라이더 컴포넌트가 없어서 BoxCollider를 추가했습니다.");
        }

        // 콜라이더가 트리거로 설정되었는지 확인
        if (!colliderComponent.isTrigger)
        {
            colliderComponent.isTrigger = true;
            Debug.Log("ObjectTriggerDualVehicleMovement: 콜라이더를 트리거로 설정했습니다.");
        }

        // 대상 차량 검증
        if (targetVehicle1 == null && targetVehicle2 == null)
        {
            Debug.LogError("ObjectTriggerDualVehicleMovement: 대상 차량이 하나도 설정되지 않았습니다.");
            // Disabling the component stops Start/Update-style callbacks, but Unity still delivers
            // OnTriggerEnter to disabled behaviours, so the guards there still matter.
            enabled = false;
        }

        // 차량 컨트롤러 검색 및 저장
        if (targetVehicle1 != null)
        {
            // A vehicle without VehicleController stays null here, and MoveVehicle then falls back
            // to Rigidbody or Transform movement for it.
            vehicleController1 = targetVehicle1.GetComponent<VehicleController>();
        }

        if (targetVehicle2 != null)
        {
            vehicleController2 = targetVehicle2.GetComponent<VehicleController>();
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
            // activeSelf checks only this object, not its parents, so an object inside an inactive
            // parent is not caught here.
            return; // 비활성화된 게임 오브젝트에서는 작동하지 않음
        }

        // 이미 이동 중이면 무시
        if (isMoving)
        {
            // While a run is active, another entry by the trigger object is ignored rather than
            // starting a second set of coroutines.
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
            // Cleared before the coroutine starts, because StopVehicleMovement leaves it true and
            // the wait loop in MoveAllVehicles would otherwise end at once.
            shouldStopMoving = false; // 이동 중단 플래그 초기화

            // 신호등을 녹색 상태로 설정
            if (targetTrafficLight != null)
            {
                // Indices 0 and 1 get a near-zero duration and index 2 a huge one, so the light
                // passes through the first two states almost instantly and stays on index 2; the
                // description calls that state green. These values are never restored here.
                targetTrafficLight.lightDuration[0] = 0.0001f;
                targetTrafficLight.lightDuration[1] = 0.0001f;
                targetTrafficLight.lightDuration[2] = 1e+25f;
            }

            if (debugMode)
            {
                Debug.Log("ObjectTriggerDualVehicleMovement: 지정된 오브젝트 '" + triggerObject.name + "'가 트리거에 들어왔습니다. 차량들 이동 시작");
            }

            // 차량 이동 코루틴 시작
            StartCoroutine(MoveAllVehicles());
        }
    }

    /// <summary>
    /// 외부에서 차량 이동을 중단하기 위한 메서드
    /// </summary>
    public void StopVehicleMovement()
    {
        // Setting the flag first lets running coroutines see it; Start then clears isTriggered,
        // and MoveAllVehicles clears isMoving once it has stopped the vehicles.
        shouldStopMoving = true;
        // Start 메서드 실행하여 초기화
        Start();
    }

    /// <summary>
    /// 두 차량을 시간 기반으로 이동시키는 코루틴
    /// </summary>
    private IEnumerator MoveAllVehicles()
    {
        // isMoving is cleared after a stop request or once both vehicle coroutines end on their
        // own, as they do with infiniteMovement off.
        isMoving = true;

        // 두 차량의 이동을 각각 다른 코루틴으로 시작
        Coroutine vehicle1Coroutine = null;
        Coroutine vehicle2Coroutine = null;

        // 첫 번째 차량 이동 시작
        if (targetVehicle1 != null)
        {
            vehicle1Coroutine = StartCoroutine(MoveVehicle(targetVehicle1, vehicleController1, 
                vehicle1MoveSpeed, vehicle1ForwardDuration, vehicle1BackwardDuration, vehicle1PauseDuration, "차량 1"));
        }

        // 두 번째 차량 이동 시작
        if (targetVehicle2 != null)
        {
            vehicle2Coroutine = StartCoroutine(MoveVehicle(targetVehicle2, vehicleController2, 
                vehicle2MoveSpeed, vehicle2ForwardDuration, vehicle2BackwardDuration, vehicle2PauseDuration, "차량 2"));
        }

        // 이동 중단 요청이 있거나 두 차량의 이동이 끝날 때까지 대기
        while (!shouldStopMoving && movingVehicleCount > 0)
        {
            // The stop flag is polled every 0.1 s, so the vehicle coroutines may be stopped up to
            // that long after the request.
            yield return new WaitForSeconds(0.1f);
        }

        // 코루틴 중지
        if (vehicle1Coroutine != null) StopCoroutine(vehicle1Coroutine);
        if (vehicle2Coroutine != null) StopCoroutine(vehicle2Coroutine);
        movingVehicleCount = 0;

        // 중지된 코루틴은 최종 정지를 실행하지 않으므로 여기서 차량 정지
        if (targetVehicle1 != null) StopVehicle(targetVehicle1, vehicleController1);
        if (targetVehicle2 != null) StopVehicle(targetVehicle2, vehicleController2);

        isMoving = false;

        if (canTriggerMultipleTimes)
        {
            // 쿨다운 대기
            yield return new WaitForSeconds(triggerCooldown);
            // Re-arming waits for the cooldown after the stop; with canTriggerMultipleTimes off
            // isTriggered stays true until Start runs again.
            isTriggered = false;

            if (debugMode)
            {
                Debug.Log("ObjectTriggerDualVehicleMovement: 트리거 쿨다운 완료. 다시 트리거 가능");
            }
        }
    }

    /// <summary>
    /// 개별 차량을 이동시키는 코루틴
    /// </summary>
    private IEnumerator MoveVehicle(GameObject vehicle, VehicleController controller, 
        float speed, float forwardDuration, float backwardDuration, float pauseDuration, string vehicleName)
    {
        if (vehicle == null)
        {
            // Both vehicles run the same loop with their own speed and durations, so their phases
            // drift apart; for example 3 s + 0.5 s + 3 s + 0.5 s gives 7 s per cycle for vehicle 1
            // against 4.6 s for vehicle 2 with the defaults.
            yield break;
        }

        movingVehicleCount++;

        // With infiniteMovement off, exactly one forward-pause-backward-pause cycle runs unless a
        // stop comes first.
        do
        {
            // 차량 컨트롤러 사용 (Carla 차량 등)
            if (controller != null)
            {
                // 컨트롤러를 통한 차량 제어
                if (debugMode)
                {
                    Debug.Log("ObjectTriggerDualVehicleMovement: " + vehicleName + " '" + vehicle.name + "'을(를) 앞으로 " + forwardDuration + "초 동안 이동합니다.");
                }

                // 차량 앞으로 이동
                controller.SetControl(speed, 0, false); // 차량 컨트롤러 앞으로 주행 명령
                // With a controller the stop flag is only checked after each pause; MoveAllVehicles
                // stops this coroutine and the vehicle sooner.
                yield return new WaitForSeconds(forwardDuration);

                // 정지
                controller.SetControl(0, 0, false);
                yield return new WaitForSeconds(pauseDuration);

                // 차량 제어 중단 확인
                if (shouldStopMoving)
                {
                    break;
                }

                if (debugMode)
                {
                    Debug.Log("ObjectTriggerDualVehicleMovement: " + vehicleName + " '" + vehicle.name + "'을(를) 뒤로 " + backwardDuration + "초 동안 이동합니다.");
                }

                // 차량 뒤로 이동
                controller.SetControl(-speed, 0, false); // 차량 컨트롤러 뒤로 주행 명령
                yield return new WaitForSeconds(backwardDuration);

                // 정지
                controller.SetControl(0, 0, false);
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
                Rigidbody rb = vehicle.GetComponent<Rigidbody>();
                // The Rigidbody is fetched again each cycle, so one added or removed between
                // cycles changes the movement mode.
                bool useRigidbody = (rb != null);

                // 차량의 전방 방향
                Vector3 forwardDir = vehicle.transform.forward;

                // 앞으로 이동
                float timer = 0f;
                while (timer < forwardDuration)
                {
                    if (shouldStopMoving)
                    {
                        break;
                    }

                    // Time is counted per frame, so the last frame can overshoot the set duration
                    // by up to one frame.
                    timer += Time.deltaTime;

                    if (useRigidbody)
                    {
                        // Rigidbody 기반 이동
                        rb.linearVelocity = forwardDir * speed;
                    }
                    else
                    {
                        // Transform 기반 이동
                        vehicle.transform.position += forwardDir * speed * Time.deltaTime;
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
                    // Without a Rigidbody nothing needs zeroing, since Transform movement stops
                    // when the loop stops.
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
                        rb.linearVelocity = -forwardDir * speed;
                    }
                    else
                    {
                        // Transform 기반 이동
                        vehicle.transform.position -= forwardDir * speed * Time.deltaTime;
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
        StopVehicle(vehicle, controller);
        movingVehicleCount--;
    }

    /// <summary>
    /// 차량을 정지시키는 메서드 (최종 정지 및 이동 중단 시 사용)
    /// </summary>
    private void StopVehicle(GameObject vehicle, VehicleController controller)
    {
        if (controller != null)
        {
            controller.SetControl(0, 0, false);
        }
        else
        {
            Rigidbody rb = vehicle.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.linearVelocity = Vector3.zero;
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
                Gizmos.matrix = triggerCollider.transform.localToWorldMatrix;
                // Drawing under the collider's local matrix makes the box follow its rotation and
                // scale.
                Gizmos.DrawWireCube(boxCollider.center, boxCollider.size);
                Gizmos.matrix = previousMatrix;
            }
            else
            {
                // Non-box colliders are shown only as a fixed 1-unit sphere, not their real shape.
                Gizmos.DrawWireSphere(triggerCollider.transform.position, 1f);
            }
        }

        // 트리거 오브젝트와 콜라이더 연결선 표시
        if (triggerObject != null && triggerCollider != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(triggerObject.transform.position, triggerCollider.transform.position);
        }

        // 첫 번째 차량 시각화
        if (targetVehicle1 != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(targetVehicle1.transform.position, 0.5f);
            Gizmos.DrawRay(targetVehicle1.transform.position, targetVehicle1.transform.forward * 2f);

            // 차량과 트리거 연결선 표시
            if (triggerCollider != null)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(triggerCollider.transform.position, targetVehicle1.transform.position);
            }
        }

        // 두 번째 차량 시각화
        if (targetVehicle2 != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(targetVehicle2.transform.position, 0.5f);
            Gizmos.DrawRay(targetVehicle2.transform.position, targetVehicle2.transform.forward * 2f);

            // 차량과 트리거 연결선 표시
            if (triggerCollider != null)
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawLine(triggerCollider.transform.position, targetVehicle2.transform.position);
            }
        }
    }
}
