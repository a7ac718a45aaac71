// Stand-in for Unity's UnityEngine.Animator and AnimatorStateInfo. The animator holds its speed, its
// controller and its parameters (bools and triggers); there is no animation data, so every state has
// already ended: GetCurrentAnimatorStateInfo gives normalizedTime 1 on every layer, and the
// controller made on first read has no clips unless the scene text names them (clips).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private float m_Speed = 1f;
        private RuntimeAnimatorController m_Controller;
        // Bool and trigger parameters by name; created on first use, so a copied animator that was
        // never driven shares nothing.
        private Dictionary<string, bool> m_Bools;

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                if (m_Controller == null)
                {
                    m_Controller = new RuntimeAnimatorController();
                }
                return m_Controller;
            }
        }

        // Stand-in only, for the scene text: the controller's clips as "name:seconds" (a name and a length, no curves).
        public string[] clips
        {
            set
            {
                runtimeAnimatorController.m_Clips = Array.ConvertAll(value, clip => new AnimationClip
                {
                    name = clip.Split(':')[0],
                    m_Length = float.Parse(clip.Split(':')[1], CultureInfo.InvariantCulture)
                });
            }
        }

        public void SetBool(string name, bool value)
        {
            if (m_Bools == null)
            {
                m_Bools = new Dictionary<string, bool>();
            }
            m_Bools[name] = value;
        }

        // An unknown parameter reads false. A trigger reads true while it is set, as in Unity.
        public bool GetBool(string name)
        {
            bool value;
            return m_Bools != null && m_Bools.TryGetValue(name, out value) && value;
        }

        // No transition ever consumes a trigger here, so it stays set.
        public void SetTrigger(string name)
        {
            SetBool(name, true);
        }

        // The controller has no named layers: every name is unknown (-1).
        public int GetLayerIndex(string layerName)
        {
            return -1;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(1f);
        }

        // With no state data the cross-fade ends at once; nothing to hold.
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        private float m_NormalizedTime;

        internal AnimatorStateInfo(float normalizedTime)
        {
            m_NormalizedTime = normalizedTime;
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }
    }
}
