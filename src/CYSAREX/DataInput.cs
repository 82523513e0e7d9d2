/*
 * Holds one snapshot of touch input: per-touch phase, position and movement in three fixed
 * five-slot arrays, plus counts, touch and pinch flags and a zoom value. The array getters return
 * the live arrays, so callers fill them in place rather than replacing them.
 */
using UnityEngine;

namespace CYSAREX
{
    public class DataInput
    {
        private TouchPhase[] m_TouchPhase = new TouchPhase[5];
        private Vector2[] m_TouchPos = new Vector2[5];
        private Vector2[] m_DeltaPos = new Vector2[5];

        public TouchPhase[] _TouchPhase
        {
            get { return m_TouchPhase; }
        }
        public int TouchCount
        {
            get;
            set;
        }
        public int TapCount
        {
            get;
            set;
        }
        public bool IsTouch
        {
            get;
            set;
        }
        public bool IsPinch
        {
            get;
            set;
        }
        public float Zoom
        {
            get;
            set;
        }
        public Vector2[] TouchPos
        {
            get { return m_TouchPos; }
        }
        public Vector2[] DeltaPos
        {
            get { return m_DeltaPos; }
        }
    }
}
