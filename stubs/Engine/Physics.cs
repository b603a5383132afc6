// Stand-in for Unity's physics components (Cloth, colliders, Rigidbody); nothing is simulated.
namespace UnityEngine
{
    public class Cloth : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class CapsuleCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
    }
}
