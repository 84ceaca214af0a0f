using UnityEngine;

namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// A Relative Vector
    /// </summary>
    [System.Serializable]
    public class CurvyVectorRelative {
      [SerializeField]
        internal float m_Position = 0;
        [SerializeField]
        internal int m_Direction = 1;
        /// <summary>
        /// Create a new Relective Vector
        /// </summary>
        /// <remarks>Default Position = 0; Direction = 1 </remarks>
        public CurvyVectorRelative()
        {
        }
        /// <summary>
        /// Create a new Relative Vector initialized by another Relative Vector
        /// </summary>
        /// <param name="org"></param>
        public CurvyVectorRelative(CurvyVectorRelative org)
        {
            m_Position = org.m_Position;
            m_Direction = org.m_Direction;
        }
        /// <summary>
        /// Create a new Relective Vector
        /// </summary>
        /// <param name="position">Relative Position</param>
        /// <param name="direction">Relative Direction</param>
        public CurvyVectorRelative(float position, int direction)
        {
            Direction = direction;
            Position = position;
        }        
        /// <summary>
        /// Get/Set a relative position
        /// </summary>
        public float Position
        {
            get { return m_Position; }
            set
            {
                if (m_Position != value)
                {
                    m_Position = value;
                    Validate();
                }
            }
        }
        /// <summary>
        /// Get/Set the position direction (1 ore -1)
        /// </summary>
        public int Direction
        {
            get { return m_Direction; }
            set
            {
                if (value != m_Direction)
                {

                    m_Direction = value > 0 ? 1 : -1;
                }
            }
        }
        public virtual void Validate()
        {
            m_Position = Mathf.Clamp01(m_Position);

        }

    }
}
