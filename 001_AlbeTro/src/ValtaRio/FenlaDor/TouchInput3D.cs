using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValtaRio.FenlaDor
{
    public class TouchInput3D : MonoBehaviour, ITouchInputHandler
    {
        public static TouchInput3D instance;
        public static event Action OnInputStart;
        public static event Action OnInputEnd;
        public static event Action OnInputMoved;

        [SerializeField] private bool dontDestroyOnLoad;
        private static bool inputStarted = false;

        private Camera mainCamera;

        private float inputStartTime;
        private float inputEndTime;
        private float inputDuration;
        private static Vector3 startPosition3D;
        private static Vector3 endPosition3D;
        private static Vector3 runtimePosition3D;

        [Tooltip("How far from the camera the raycast would be casted (should be a regular worldspace UI size)")]
        [SerializeField] private LayerMask layerMask3D;
        [Tooltip("Should the Touch Position be against an Offset from its position?")]
        [SerializeField] private bool useOffset3D;
        [Tooltip("Amount of pixels offsetted from the center")]
        [SerializeField] private Vector2 touch3DOffset;

        public float GetInputDuration()
        {
            return inputDuration;
        }

        public static Vector3 GetStartPosition3D()
        {
            return startPosition3D;
        }

        public static Vector3 GetEndPosition3D()
        {
            return endPosition3D;
        }
        
        public static Vector3 GetRuntimePosition3D()
        {
            return runtimePosition3D;
        }
        
        public void SetOffset3D(Vector2 newOffset, bool use = true)
        {
            useOffset3D = use;
            touch3DOffset = newOffset;
        }

        private void Start()
        {
            mainCamera = Camera.main;
        }

        private void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;

            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        public void TouchUpdate() 
        {
             
            if (Input.touchCount == 0)
            {
                return;
            }

            if (Input.touchCount > 1)
            {
                return;
            }

            var touch = Input.GetTouch(0);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    InputStarted(touch.position);
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    InputEnded(touch.position);
                    break;
                default:
                    InputRuntime(touch.position);
                    break;
            }
        }

        public void MouseUpdate()
        {
            if (Input.GetMouseButtonDown(0))
            {
                InputStarted(Input.mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                InputRuntime(Input.mousePosition);
            }

            if (Input.GetMouseButtonUp(0))
            {
                InputEnded(Input.mousePosition);
            }
        }

        private void Update()
        {

#if UNITY_EDITOR || UNITY_STANDALONE || UNITY_STANDALONE_LINUX
            MouseUpdate();

#elif UNITY_ANDROID || UNITY_IOS
        TouchUpdate();
#endif
        }

        public void InputStarted(Vector2 inputPos)
        {
            if (inputStarted)
            {
                return;
            }

            
            RaycastHit hit;

            var touchPos = new Vector2(Mathf.Clamp(inputPos.x, 0, Screen.width),
                Mathf.Clamp(inputPos.y, 0, Screen.height));

            if (useOffset3D)
            {
                touchPos += touch3DOffset;
            }
            
            var ray = mainCamera.ScreenPointToRay(touchPos);
            if (Physics.Raycast(ray, out hit, 100f, layerMask3D.value))
            {
                startPosition3D = Get3DPosition(inputPos);
                OnInputStart?.Invoke();
                inputStarted = true;
                inputStartTime = Time.realtimeSinceStartup;
            }
           

        }
        
        public void InputRuntime(Vector2 inputPos)
        {
            if (!inputStarted)
            {
                return;
            }

            runtimePosition3D = Get3DPosition(inputPos);
            OnInputMoved?.Invoke();
        }

        public void InputEnded(Vector2 inputPos)
        {
            if (!inputStarted)
            {
                return;
            }
            
            endPosition3D = Get3DPosition(inputPos);

            OnInputEnd?.Invoke();
            inputStarted = false;

            inputEndTime = Time.realtimeSinceStartup;

            inputDuration = inputEndTime - inputStartTime;
        }
        
        private Vector3 Get3DPosition(Vector2 inputPos)
        {
            RaycastHit world3DHit;
            Vector2 inputPosition = new Vector2(Mathf.Clamp(inputPos.x, 0, Screen.width),
                Mathf.Clamp(inputPos.y, 0, Screen.height));

            if(useOffset3D)
            {
                inputPosition += touch3DOffset;
            }

            var ray = mainCamera.ScreenPointToRay(inputPosition);
            if (Physics.Raycast(ray, out world3DHit, 100f, layerMask3D.value))
            {
                return world3DHit.point;
            }
            else
                return Vector3.zero;
        }

        private void OnDrawGizmos()
        {
            if (endPosition3D == new Vector3(1000, 1000, 1000))
            {
                return;
            }

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(endPosition3D, .5f);

            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(startPosition3D, endPosition3D);
        }
    }
}
