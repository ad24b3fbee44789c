// Stand-in for Unity's Cinemachine 2 package, not Cinemachine's code: written for this project from what
// src/ calls. It keeps the rigs' values and picks the live child; of Cinemachine's own work it only feeds
// the input provider's action into a live free look rig's axes.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Cinemachine
{
    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public GameObject VirtualCameraGameObject { get { return gameObject; } }
    }

    [Serializable]
    public struct AxisState
    {
        public float Value;
    }

    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public Vector2 LensShift;
    }

    public class CinemachineFreeLook : CinemachineVirtualCameraBase
    {
        [Serializable]
        public struct Orbit
        {
            public float m_Height;
            public float m_Radius;
        }

        public AxisState m_XAxis;
        public AxisState m_YAxis = new AxisState { Value = 0.5f };
        public Orbit[] m_Orbits = new Orbit[3];
        public LensSettings m_Lens = new LensSettings { FieldOfView = 40f };
        public Transform m_LookAt;
        public Transform m_Follow;

        public void ForceCameraPosition(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
            transform.rotation = rot;
        }

        /// <summary>While live and while its input action is enabled, the action's value turns the axes.</summary>
        void Update()
        {
            CinemachineInputProvider provider = GetComponent<CinemachineInputProvider>();
            CinemachineStateDrivenCamera parentCamera = GetComponentInParent<CinemachineStateDrivenCamera>();
            if (provider == null || provider.XYAxis == null || !provider.XYAxis.ToInputAction().enabled
                || (parentCamera != null && parentCamera.LiveChild != this))
            {
                return;
            }
            Vector2 input = provider.XYAxis.ToInputAction().value;
            m_XAxis.Value += input.x;
            m_YAxis.Value = Mathf.Clamp01(m_YAxis.Value + input.y / Screen.height);
        }
    }

    public class CinemachineStateDrivenCamera : CinemachineVirtualCameraBase
    {
        [Serializable]
        public struct Instruction
        {
            public int m_FullHash;
            public CinemachineVirtualCameraBase m_VirtualCamera;
        }

        public Animator m_AnimatedTarget;
        public Instruction[] m_Instructions = new Instruction[0];

        public CinemachineVirtualCameraBase[] ChildCameras
        {
            get { return transform.children.Select(t => t.gameObject.GetComponent<CinemachineVirtualCameraBase>()).Where(c => c != null).ToArray(); }
        }

        /// <summary>The camera of the instruction for the animator's current state, else the first child camera.</summary>
        public CinemachineVirtualCameraBase LiveChild
        {
            get
            {
                if (m_AnimatedTarget != null && m_AnimatedTarget.currentState != null)
                {
                    int hash = Animator.StringToHash("Base Layer." + m_AnimatedTarget.currentState);
                    foreach (Instruction instruction in m_Instructions)
                    {
                        if (instruction.m_FullHash == hash && instruction.m_VirtualCamera != null)
                        {
                            return instruction.m_VirtualCamera;
                        }
                    }
                }
                return ChildCameras.FirstOrDefault();
            }
        }
    }

    public class CinemachineInputProvider : MonoBehaviour
    {
        public InputActionReference XYAxis;
    }
}
