// Stand-in for Cinemachine and TextMeshPro: the FreeLook keeps its axes, targets and enabled state but moves
// no camera; impulses do nothing; TextMeshPro text keeps its string.
using UnityEngine;

namespace Cinemachine
{
    public struct AxisState
    {
        public float Value;
        public override string ToString() => Value.ToString("0.##");
    }

    public class CinemachineFreeLook : MonoBehaviour
    {
        public Transform Follow, LookAt;
        public AxisState m_XAxis, m_YAxis;
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        public void GenerateImpulse(Vector3 velocity) { }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}
